// Stand-in for UnityEngine.Matrix4x4: 4x4 float matrices for transforms (row r, column c in m{r}{c}).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        // The fields are laid out row by row, so element (row, column) is field row * 4 + column.
        public float this[int row, int column]
        {
            get { return Unsafe.Add(ref m00, Index(row, column)); }
            set { Unsafe.Add(ref m00, Index(row, column)) = value; }
        }

        private static int Index(int row, int column)
        {
            if ((uint)row > 3 || (uint)column > 3)
            {
                throw new IndexOutOfRangeException();
            }
            return row * 4 + column;
        }

        // Translation * rotation * scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 cx = q * new Vector3(s.x, 0f, 0f);
            Vector3 cy = q * new Vector3(0f, s.y, 0f);
            Vector3 cz = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = cx.x; m.m01 = cy.x; m.m02 = cz.x; m.m03 = pos.x;
            m.m10 = cx.y; m.m11 = cy.y; m.m12 = cz.y; m.m13 = pos.y;
            m.m20 = cx.z; m.m21 = cy.z; m.m22 = cz.z; m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        // The zero matrix when singular, as Unity. System.Numerics keeps the same 16 floats in the
        // same order, so the inverse is computed there.
        public Matrix4x4 inverse
        {
            get
            {
                Matrix4x4 copy = this;
                bool ok = System.Numerics.Matrix4x4.Invert(Unsafe.As<Matrix4x4, System.Numerics.Matrix4x4>(ref copy),
                    out System.Numerics.Matrix4x4 inv);
                return ok ? Unsafe.As<System.Numerics.Matrix4x4, Matrix4x4>(ref inv) : new Matrix4x4();
            }
        }

        // Full projective transform of a point.
        public Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 v = MultiplyPoint3x4(p);
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            return w != 0f ? v / w : v;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }
    }
}
