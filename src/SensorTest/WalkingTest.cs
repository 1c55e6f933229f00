/*
 * Moves this object like a walking pedestrian: each frame the sensor updates, GetRotation combines
 * gyro pitch with a smoothed compass heading, and the object advances along that heading at the
 * sensor's walking speed.
 */
namespace SensorTest
{
    using Obtanix.Milero;
    using UnityEngine;

    public class WalkingTest : MonoBehaviour
    {
        private WalkingSensor sensor = new WalkingSensor();

        private void Start()
        {
            // Both sensors are enabled here so that Update can read the attitude and the heading.
            Input.compass.enabled = true;
            Input.gyro.enabled = true;
        }

        private void Update()
        {
            this.sensor.Update();

            var rotation = this.GetRotation();

            // Only the yaw sets the direction, so gyro pitch never lifts the object off the
            // horizontal plane.
            this.transform.position += Quaternion.AngleAxis(rotation.eulerAngles.y, Vector3.up) * Vector3.forward * this.sensor.CurrentWalkingMetersPerSecond * Time.deltaTime;
            this.transform.rotation = rotation;
        }

        public Quaternion GetRotation()
        {
            // ジャイロの姿勢情報を取得してから、それをオイラー角に直して水平方向にだけ回転を取り出す
            Quaternion gyroToAttitude = Input.gyro.attitude;
            Quaternion gyroRotation = new Quaternion(
                    -gyroToAttitude.x,
                    -gyroToAttitude.z,
                    -gyroToAttitude.y,
                    gyroToAttitude.w) *
                Quaternion.Euler(90f, 0, 0);

            // Slerpを使用して徐々に変化させるための記憶用
            float beforeSlerp = this.transform.eulerAngles.y;
            // Vector3型の物を作るのが面倒なんでこんな風に
            Quaternion currentYaw = Quaternion.AngleAxis(beforeSlerp, Vector3.up);
            // From yaw 0 toward heading 90, the Slerp below gives 18 this frame; the step is taken
            // per frame, so turning speed depends on frame rate.
            Quaternion compassYaw = Quaternion.AngleAxis(Input.compass.trueHeading, Vector3.up);

            // キューブの方位にコンパスの値を徐々に変化させて加算し、最後にジャイロの値を最終的に加算して足し合わせる
            var yRotation = Quaternion.Slerp(currentYaw, compassYaw, 0.2f).eulerAngles.y;

            return Quaternion.Euler(gyroRotation.eulerAngles.x, yRotation, 0);
        }
    }
}
