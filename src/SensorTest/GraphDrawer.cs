/*
 * Keeps a rolling window of recent float values and draws them as a connected polyline with
 * immediate-mode GL lines. Each value is plotted as height along z, at a fixed x spacing. The
 * material comes from the owning Test and is retinted on every Draw call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SensorTest
{
    public class GraphDrawer
    {
        readonly int capacity;
        readonly Queue<float> values = new Queue<float>();
        Material material;
        float interval = 0.5f;
        float xBegin = -70f;

        public GraphDrawer(int capacity, Test owner)
        {
            this.capacity = capacity;
            this.material = owner.lineMat;
        }

        public void AddValue(float value)
        {
            this.values.Enqueue(value);
            // Because the check is >=, at most capacity − 1 values survive. With a capacity of
            // 400, the 400th value pushes out the oldest, leaving 399.
            if (this.values.Count >= capacity)
            {
                this.values.Dequeue();
            }
        }

        public void Draw(Color color)
        {
            // Points sit 0.5 apart along x, and values are scaled ×10. 399 values span x from 0 to
            // 199, and xBegin shifts that to −70 through 129.
            var positions = values.Select((value, i) => new Vector2(i * this.interval, value * 10)).ToArray();

            GL.PushMatrix();

            this.material.color = color;
            this.material.SetPass(0);

            GL.Begin(GL.LINES);

            foreach (var item in positions.Select((pos, i) =>
            {
                Vector2 next = pos;
                // The last point pairs with itself, giving a zero-length segment.
                if (i + 1 < positions.Length)
                {
                    next = positions[i + 1];
                }
                return new { pos, nextPos = next };
            }))
            {
                // y is fixed at 0, so the graph lies flat in the world x-z plane.
                GL.Vertex3(item.pos.x + xBegin, 0, item.pos.y);
                GL.Vertex3(item.nextPos.x + xBegin, 0, item.nextPos.y);
            }

            GL.End();
            GL.PopMatrix();
        }
    }
}
