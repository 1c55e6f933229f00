/*
 * Each frame polls a WalkingSensor and reads acceleration and location accuracy from a Parameter.
 * It derives two motion scores and writes a status line to the Text. It also scales the H and V
 * markers by accuracy and feeds three GraphDrawers that OnRenderObject draws. Start must run
 * before Update, because it creates the drawers and picks the parameter source. A step event only
 * sets a flag, which Update reports once and then clears.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obtanix.Milero;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SensorTest
{
    public class Test : MonoBehaviour
    {
        [SerializeField] Transform H;
        [SerializeField] Transform V;
        [SerializeField] Text text;
        [SerializeField] TestParameter testParameter;
        [SerializeField] MobileGpsManager mobileGpsManager;
        [SerializeField] GPS gps;
        [SerializeField] public Material lineMat;

        Parameter parameter;
        GraphDrawer graphDrawer;
        GraphDrawer rotaGraphDrawer;
        GraphDrawer totalGraphDrawer;
        bool isStepped;
        WalkingSensor sensor = new WalkingSensor();

        // Use this for initialization
        void Start()
        {
            // A capacity of 400 keeps the last 399 frames per graph.
            graphDrawer = new GraphDrawer(400, this);
            rotaGraphDrawer = new GraphDrawer(400, this);
            totalGraphDrawer = new GraphDrawer(400, this);

            if (Application.isEditor)
            {
                // In the editor, inspector values are used, and their acceleration is always zero.
                // That keeps value and rotaValue at 0.
                this.parameter = this.testParameter;
            }
            else
            {
                this.parameter = new MobileParameter();
            }

            gps.Manager = this.mobileGpsManager;
            if (!Application.isEditor)
            {
                // GPS initialisation is only started outside the editor.
                GPS.Initialize().Subscribe();
            }

            // The event may fire between frames. The flag keeps it until the next Update shows it.
            sensor.Stepped.Subscribe(_ => isStepped = true);
        }

        /// <summary>
        /// After each Update, this queue holds exactly one vector: the previous frame's
        /// acceleration.
        /// </summary>
        Queue<Vector3> accelerationQueue = new Queue<Vector3>();
        /// <summary>
        /// The last five values are kept, and the two newest feed the green graph.
        /// </summary>
        Queue<float> valueQueue = new Queue<float>();

        // Update is called once per frame
        void Update()
        {
            sensor.Update();

            var value = 0f;
            var rotaValue = 0f;
            var acceleration = parameter.Acceleration;
            // On the first frame there is no previous acceleration, so both scores stay 0.
            if (accelerationQueue.Count > 0)
            {
                var last = accelerationQueue.Last();
                // Magnitudes below 0.9 count as 0, and the rest is scaled ×12. A magnitude of 1.0
                // gives 1.2. Results under 0.5 (a magnitude below about 0.942) are cut to 0.
                value = Mathf.Clamp(acceleration.magnitude - 0.9f, 0f, float.PositiveInfinity) * 12f;
                if (value < 0.5f)
                    value = 0f;
                // The score is how closely the change in acceleration points along the previous
                // direction, raised to the 12th power, times the size of the change ×5. A parallel
                // change of 0.2 gives 1.0, while a change at 30° keeps only about 0.178 of that.
                rotaValue = Mathf.Pow(Vector3.Dot(last.normalized, (acceleration - last).normalized), 12) * (acceleration - last).magnitude * 5f;
            }

            accelerationQueue.Enqueue(acceleration);
            if (accelerationQueue.Count > 1)
            {
                accelerationQueue.Dequeue();
            }

            valueQueue.Enqueue(value);
            if (valueQueue.Count > 5)
            {
                valueQueue.Dequeue();
            }

            SetHLength(parameter.HorizontalAccuracy);
            SetVLength(parameter.VerticalAccuracy);

            var status = new StringBuilder();
            status.AppendFormat("HorizontalAccuracy : {0}\n", parameter.HorizontalAccuracy);
            status.AppendFormat("VerticalAccuracy : {0}\n", parameter.VerticalAccuracy);
            status.AppendFormat("Acceleration : {0}\n", parameter.Acceleration);
            status.AppendFormat("Acceleration Magnitude : {0}\n", parameter.Acceleration.magnitude);
            status.AppendFormat("value : {0}\n", value);
            if (isStepped)
            {
                status.Append("-----Stepped-----");
                isStepped = false;
            }
            if (sensor.IsWalking)
            {
                status.Append("*****Walking*****");
            }
            text.text = status.ToString();
            graphDrawer.AddValue(value);
            rotaGraphDrawer.AddValue(rotaValue * 1.5f);
            // The value is enqueued first, so the queue is never empty here. Skipping Count − 2
            // leaves the two newest values: 0 and 1.2 average to 0.6.
            var recentAverage = valueQueue.Skip(Mathf.Clamp(valueQueue.Count - 2, 0, int.MaxValue)).Average();
            // With rotaValue 1.0 and an average of 0.6, the plotted total is 1.2.
            totalGraphDrawer.AddValue(rotaValue * recentAverage / 0.5f);
        }

        void SetHLength(float length)
        {
            var scale = H.transform.localScale;
            // Horizontal accuracy sets H's x scale, and vertical accuracy sets V's z scale.
            scale.x = length;
            H.transform.localScale = scale;
        }

        void SetVLength(float length)
        {
            var scale = V.transform.localScale;
            scale.z = length;
            V.transform.localScale = scale;
        }

        void OnRenderObject()
        {
            // Drawing order decides overlap: green is drawn first, so blue and red lines can cover
            // it.
            totalGraphDrawer.Draw(Color.green);
            graphDrawer.Draw(Color.blue);
            rotaGraphDrawer.Draw(Color.red);
        }

        /// <summary>
        /// Supplies the inputs Update reads. Start picks the inspector subclass in the editor and
        /// the device subclass elsewhere.
        /// </summary>
        public abstract class Parameter
        {
            public abstract float HorizontalAccuracy { get; }
            public abstract float VerticalAccuracy { get; }
            public abstract Vector3 Acceleration { get; }
        }

        /// <summary>
        /// Serializable so that the accuracies can be edited in the inspector. Its acceleration is
        /// always zero.
        /// </summary>
        [System.Serializable]
        public class TestParameter : Parameter
        {
            [SerializeField] float horizontalAccuracy = 50;
            [SerializeField] float verticalAccuracy = 50;

            public override float HorizontalAccuracy { get { return horizontalAccuracy; } }
            public override float VerticalAccuracy { get { return verticalAccuracy; } }
            public override Vector3 Acceleration { get { return Vector3.zero; } }
        }

        public class MobileParameter : Parameter
        {

            /// <summary>
            /// Each read returns the latest location sample and accelerometer vector straight from
            /// Unity's Input.
            /// </summary>
            public override float HorizontalAccuracy { get { return Input.location.lastData.horizontalAccuracy; } }
            public override float VerticalAccuracy { get { return Input.location.lastData.verticalAccuracy; } }
            public override Vector3 Acceleration { get { return Input.acceleration; } }
        }
    }
}
