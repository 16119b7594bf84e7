// Stand-in for the Android platform (Xamarin.Android binding): Android.Graphics.Matrix, a 3x3 affine matrix.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// A 3x3 transformation matrix, with real arithmetic for scale, translate and rotate.
    /// </summary>
    public partial class Matrix : Java.Lang.Object
    {
        /// <summary>Index of the x scale in the values.</summary>
        public const int MscaleX = 0;
        /// <summary>Index of the x translation in the values.</summary>
        public const int MtransX = 2;
        /// <summary>Index of the y translation in the values.</summary>
        public const int MtransY = 5;

        private float[] v = Identity();

        /// <summary>Creates the identity matrix.</summary>
        public Matrix()
        {
        }

        /// <summary>Creates a copy.</summary>
        public Matrix(Matrix src)
        {
            Set(src);
        }

        private static float[] Identity()
        {
            return new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        }

        private static float[] Multiply(float[] a, float[] b)
        {
            var r = new float[9];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
                }
            }
            return r;
        }

        private static float[] Scale(float sx, float sy)
        {
            return new float[] { sx, 0, 0, 0, sy, 0, 0, 0, 1 };
        }

        private static float[] Translate(float dx, float dy)
        {
            return new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 };
        }

        private static float[] Rotate(float degrees)
        {
            double rad = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(rad);
            float s = (float)Math.Sin(rad);
            return new float[] { c, -s, 0, s, c, 0, 0, 0, 1 };
        }

        /// <summary>Sets the identity.</summary>
        public void Reset()
        {
            v = Identity();
        }

        /// <summary>Copies another matrix (identity when null).</summary>
        public void Set(Matrix src)
        {
            v = src == null ? Identity() : (float[])src.v.Clone();
        }

        /// <summary>Copies the nine values into <paramref name="values"/>.</summary>
        public void GetValues(float[] values)
        {
            Array.Copy(v, values, 9);
        }

        /// <summary>Sets the matrix to a scale.</summary>
        public void SetScale(float sx, float sy)
        {
            v = Scale(sx, sy);
        }

        /// <summary>Post-concatenates a translation.</summary>
        public bool PostTranslate(float dx, float dy)
        {
            v = Multiply(Translate(dx, dy), v);
            return true;
        }

        /// <summary>Post-concatenates a scale.</summary>
        public bool PostScale(float sx, float sy)
        {
            v = Multiply(Scale(sx, sy), v);
            return true;
        }

        /// <summary>Post-concatenates a scale about (px, py).</summary>
        public bool PostScale(float sx, float sy, float px, float py)
        {
            PostTranslate(-px, -py);
            PostScale(sx, sy);
            return PostTranslate(px, py);
        }

        /// <summary>Post-concatenates a rotation.</summary>
        public bool PostRotate(float degrees)
        {
            v = Multiply(Rotate(degrees), v);
            return true;
        }

        /// <summary>Pre-concatenates a scale.</summary>
        public bool PreScale(float sx, float sy)
        {
            v = Multiply(v, Scale(sx, sy));
            return true;
        }

        /// <summary>Pre-concatenates a rotation.</summary>
        public bool PreRotate(float degrees)
        {
            v = Multiply(v, Rotate(degrees));
            return true;
        }

    }
}
