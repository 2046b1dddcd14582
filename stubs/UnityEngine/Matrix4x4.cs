// Stand-in for the Unity engine: Matrix4x4, as the engine documents it.
using System;
using System.Globalization;

namespace UnityEngine
{
	// Column vectors: a point p is transformed as M * p. Fields are named m<row><column>.
	public partial struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
			m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
			m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
			m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
		}

		// Index runs down the columns: index = row + column * 4.
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
				return m;
			}
		}

		public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }

		// Translation, then rotation, then scale: M * p = pos + q * (s * p).
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 cx = q * new Vector3(s.x, 0f, 0f);
			Vector3 cy = q * new Vector3(0f, s.y, 0f);
			Vector3 cz = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4(new Vector4(cx.x, cx.y, cx.z, 0f), new Vector4(cy.x, cy.y, cy.z, 0f),
				new Vector4(cz.x, cz.y, cz.z, 0f), new Vector4(pos.x, pos.y, pos.z, 1f));
		}

		// The rotation part, with any scale taken out of the columns.
		public Quaternion rotation
		{
			get
			{
				Vector3 cx = new Vector3(m00, m10, m20).normalized;
				Vector3 cy = new Vector3(m01, m11, m21).normalized;
				Vector3 cz = new Vector3(m02, m12, m22).normalized;
				if (cx.sqrMagnitude == 0f || cy.sqrMagnitude == 0f || cz.sqrMagnitude == 0f)
					return Quaternion.identity;
				return Quaternion.FromBasis(cx, cy, cz);
			}
		}

		// General 4x4 inverse; a singular matrix gives the zero matrix.
		public Matrix4x4 inverse
		{
			get
			{
				double[] a = new double[16];
				for (int i = 0; i < 16; i++)
					a[i] = this[i];
				// Cofactor expansion using 2x2 minors of the top and bottom row pairs.
				double A(int r, int c) => a[r + c * 4];
				double s0 = A(0, 0) * A(1, 1) - A(1, 0) * A(0, 1);
				double s1 = A(0, 0) * A(1, 2) - A(1, 0) * A(0, 2);
				double s2 = A(0, 0) * A(1, 3) - A(1, 0) * A(0, 3);
				double s3 = A(0, 1) * A(1, 2) - A(1, 1) * A(0, 2);
				double s4 = A(0, 1) * A(1, 3) - A(1, 1) * A(0, 3);
				double s5 = A(0, 2) * A(1, 3) - A(1, 2) * A(0, 3);
				double c5 = A(2, 2) * A(3, 3) - A(3, 2) * A(2, 3);
				double c4 = A(2, 1) * A(3, 3) - A(3, 1) * A(2, 3);
				double c3 = A(2, 1) * A(3, 2) - A(3, 1) * A(2, 2);
				double c2 = A(2, 0) * A(3, 3) - A(3, 0) * A(2, 3);
				double c1 = A(2, 0) * A(3, 2) - A(3, 0) * A(2, 2);
				double c0 = A(2, 0) * A(3, 1) - A(3, 0) * A(2, 1);
				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0.0 || double.IsNaN(det))
					return zero;
				double invDet = 1.0 / det;
				Matrix4x4 m = new Matrix4x4();
				m[0, 0] = (float)((A(1, 1) * c5 - A(1, 2) * c4 + A(1, 3) * c3) * invDet);
				m[0, 1] = (float)((-A(0, 1) * c5 + A(0, 2) * c4 - A(0, 3) * c3) * invDet);
				m[0, 2] = (float)((A(3, 1) * s5 - A(3, 2) * s4 + A(3, 3) * s3) * invDet);
				m[0, 3] = (float)((-A(2, 1) * s5 + A(2, 2) * s4 - A(2, 3) * s3) * invDet);
				m[1, 0] = (float)((-A(1, 0) * c5 + A(1, 2) * c2 - A(1, 3) * c1) * invDet);
				m[1, 1] = (float)((A(0, 0) * c5 - A(0, 2) * c2 + A(0, 3) * c1) * invDet);
				m[1, 2] = (float)((-A(3, 0) * s5 + A(3, 2) * s2 - A(3, 3) * s1) * invDet);
				m[1, 3] = (float)((A(2, 0) * s5 - A(2, 2) * s2 + A(2, 3) * s1) * invDet);
				m[2, 0] = (float)((A(1, 0) * c4 - A(1, 1) * c2 + A(1, 3) * c0) * invDet);
				m[2, 1] = (float)((-A(0, 0) * c4 + A(0, 1) * c2 - A(0, 3) * c0) * invDet);
				m[2, 2] = (float)((A(3, 0) * s4 - A(3, 1) * s2 + A(3, 3) * s0) * invDet);
				m[2, 3] = (float)((-A(2, 0) * s4 + A(2, 1) * s2 - A(2, 3) * s0) * invDet);
				m[3, 0] = (float)((-A(1, 0) * c3 + A(1, 1) * c1 - A(1, 2) * c0) * invDet);
				m[3, 1] = (float)((A(0, 0) * c3 - A(0, 1) * c1 + A(0, 2) * c0) * invDet);
				m[3, 2] = (float)((-A(3, 0) * s3 + A(3, 1) * s1 - A(3, 2) * s0) * invDet);
				m[3, 3] = (float)((A(2, 0) * s3 - A(2, 1) * s1 + A(2, 2) * s0) * invDet);
				return m;
			}
		}

		public static Matrix4x4 Inverse(Matrix4x4 m) { return m.inverse; }

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float w = 1f / (m30 * p.x + m31 * p.y + m32 * p.z + m33);
			return new Vector3(x * w, y * w, z * w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
					r[row, col] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
			return r;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			return lhs.GetColumn(0) == rhs.GetColumn(0) && lhs.GetColumn(1) == rhs.GetColumn(1)
				&& lhs.GetColumn(2) == rhs.GetColumn(2) && lhs.GetColumn(3) == rhs.GetColumn(3);
		}

		public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Matrix4x4))
				return false;
			Matrix4x4 m = (Matrix4x4)other;
			for (int i = 0; i < 16; i++)
				if (!this[i].Equals(m[i]))
					return false;
			return true;
		}

		public override int GetHashCode()
		{
			return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
