using UnityEngine;

/// <summary>
/// Pushes every Rigidbody in the scene away from the point clicked with the left mouse button.
/// </summary>
public class ExplotionAtMouseclick : MonoBehaviour
{
    // 爆発オブジェクトの配列
    private Rigidbody[] rigidbodies;

    // 爆発の強さ
    public float force;

    // 爆発の効果半径
    public float radius;

    // Use this for initialization
    void Start()
    {
        // すべてのRigidBodyを取得する
        rigidbodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
    }

    // Update is called once per frame
    void Update()
    {
        // マウスの左ボタンがクリックされたら
        if (Input.GetMouseButtonDown(0))
        {
            // クリックした画面位置を取得する
            Vector3 screenPosition = Input.mousePosition;

            // ScreenToWorldPoint reads z as the distance in front of the camera, so the click lies
            // on this object's plane.
            screenPosition.z = transform.position.z - Camera.main.transform.position.z;

            // スクリーンポジションからワールドポジションに変換
            Vector3 clickPosition = Camera.main.ScreenToWorldPoint(screenPosition);

            // それぞれのリジッドボディに対してAddExplosionForceメソッドをコールすることで爆発力を与える
            foreach (Rigidbody body in rigidbodies)
            {
                // Bodies found at Start are the only ones pushed; those farther than radius from
                // the point get no force.
                body.AddExplosionForce(force, clickPosition, radius);
            }
        }
    }
}
