/*
 * Delaunay triangulation of the points' X and Y, each vertex keeping its Z (incremental
 * Bowyer-Watson). The points are inserted in order of X inside a large enclosing triangle: every
 * triangle whose circumcircle holds the new point is removed and the hole is joined to the point.
 * A triangle whose circumcircle lies wholly left of the new point can't change again and is set
 * aside. Triangles that use a corner of the enclosing triangle are dropped at the end. A point with
 * the same X and Y as one before it is left out. Progress goes to the background worker, the number
 * of triangles made so far to numtriTB, on its own thread while it has a window; a cancel request
 * ends the work with null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DigitizePlugin
{
    public class DelaunayTriangulation2d
    {
        private BackgroundWorker bw;
        private TextBox numtriTB;

        private class Face
        {
            public Point A, B, C;
            public double cx, cy, r2;

            // Corners in counter-clockwise order, so that the STL facet faces up.
            public Face(Point a, Point b, Point c)
            {
                double bx = b.X - a.X, by = b.Y - a.Y, ccx = c.X - a.X, ccy = c.Y - a.Y;
                double d = 2 * (bx * ccy - by * ccx);
                A = a; B = d < 0 ? c : b; C = d < 0 ? b : c;
                double b2 = bx * bx + by * by, c2 = ccx * ccx + ccy * ccy;
                double ux = (ccy * b2 - by * c2) / d, uy = (bx * c2 - ccx * b2) / d;
                cx = a.X + ux; cy = a.Y + uy; r2 = ux * ux + uy * uy;
            }

            // Strictly inside, so that four points on one circle (a grid) keep their triangles.
            public bool InCircle(Point p)
            {
                double dx = p.X - cx, dy = p.Y - cy;
                return dx * dx + dy * dy < r2 * (1 - 1e-12);
            }
        }

        public DelaunayTriangulation2d(BackgroundWorker bw, TextBox numtriTB)
        {
            this.bw = bw;
            this.numtriTB = numtriTB;
        }

        public List<Triangle> Triangulate(List<Point> points)
        {
            List<Point> sorted = points.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            List<Triangle> result = new List<Triangle>();
            if (sorted.Count < 3) return result;

            double xmin = sorted.Min(p => p.X), xmax = sorted.Max(p => p.X);
            double ymin = sorted.Min(p => p.Y), ymax = sorted.Max(p => p.Y);
            double size = Math.Max(Math.Max(xmax - xmin, ymax - ymin), 1) * 100;
            double xmid = (xmin + xmax) / 2, ymid = (ymin + ymax) / 2;
            Point[] corners = {
                new Point(xmid - 2 * size, ymid - size, 0),
                new Point(xmid + 2 * size, ymid - size, 0),
                new Point(xmid, ymid + 2 * size, 0) };

            List<Face> open = new List<Face> { new Face(corners[0], corners[1], corners[2]) };
            List<Face> done = new List<Face>();
            int step = Math.Max(sorted.Count / 100, 1);
            Point last = null;

            for (int n = 0; n < sorted.Count; n++)
            {
                Point p = sorted[n];
                if (n % step == 0)
                {
                    if (bw.CancellationPending) return null;
                    bw.ReportProgress(100 * n / sorted.Count);
                    string count = Convert.ToString(open.Count + done.Count);
                    if (numtriTB.IsHandleCreated) numtriTB.Invoke((MethodInvoker)delegate { numtriTB.Text = count; });
                }
                if (last != null && last.X == p.X && last.Y == p.Y) continue;
                last = p;

                // remove the triangles whose circumcircle holds p and keep the edges of the hole
                List<Point[]> edges = new List<Point[]>();
                for (int i = open.Count - 1; i >= 0; i--)
                {
                    Face f = open[i];
                    double dx = p.X - f.cx;
                    bool complete = dx > 0 && dx * dx > f.r2;
                    if (!complete && !f.InCircle(p)) continue;
                    if (complete) done.Add(f);
                    else
                    {
                        AddEdge(edges, f.A, f.B);
                        AddEdge(edges, f.B, f.C);
                        AddEdge(edges, f.C, f.A);
                    }
                    open[i] = open[open.Count - 1];
                    open.RemoveAt(open.Count - 1);
                }
                foreach (Point[] e in edges) open.Add(new Face(e[0], e[1], p));
            }

            bw.ReportProgress(100);
            foreach (Face f in done.Concat(open))
            {
                if (corners.Contains(f.A) || corners.Contains(f.B) || corners.Contains(f.C)) continue;
                result.Add(new Triangle { Vertex1 = f.A, Vertex2 = f.B, Vertex3 = f.C });
            }
            return result;
        }

        // An edge shared by two removed triangles lies inside the hole: it goes.
        private static void AddEdge(List<Point[]> edges, Point a, Point b)
        {
            int shared = edges.FindIndex(e => (e[0] == b && e[1] == a) || (e[0] == a && e[1] == b));
            if (shared >= 0) edges.RemoveAt(shared);
            else edges.Add(new Point[] { a, b });
        }
    }
}
