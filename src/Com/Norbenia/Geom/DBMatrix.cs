/*
 * Wraps a 3x3 utility matrix as a 2D affine transform with a, b, c, d, tx and ty properties;
 * Invert and StrassenMultiple replace the wrapped matrix with a new result.
 */
using UnityEngine;

namespace Com.Norbenia.Geom
{
    public class DBMatrix
    {

        public Com.Norbenia.Utils.DBMatrix matrix;

        /// <summary>
        /// The first array index is the column and the second the row, so row 0 holds a, c, tx, row
        /// 1 holds b, d, ty and row 2 holds 0, 0, 1; the defaults give the identity.
        /// </summary>
        public DBMatrix(float a = 1.0f, float b = .0f, float c = .0f, float d = 1.0f, float tx = .0f, float ty = .0f)
        {
            matrix = new Com.Norbenia.Utils.DBMatrix(3, 3);
            matrix.mat[0, 0] = a;
            matrix.mat[1, 0] = c;
            matrix.mat[2, 0] = tx;
            matrix.mat[0, 1] = b;
            matrix.mat[1, 1] = d;
            matrix.mat[2, 1] = ty;
            matrix.mat[0, 2] = 0;
            matrix.mat[1, 2] = 0;
            matrix.mat[2, 2] = 1;
        }


        public float A
        {
            get { return (float)matrix.mat[0, 0]; }
            set { matrix.mat[0, 0] = value; }
        }

        public float B
        {
            get { return (float)matrix.mat[0, 1]; }
            set { matrix.mat[0, 1] = value; }
        }

        public float C
        {
            get { return (float)matrix.mat[1, 0]; }
            set { matrix.mat[1, 0] = value; }
        }

        public float D
        {
            get { return (float)matrix.mat[1, 1]; }
            set { matrix.mat[1, 1] = value; }
        }

        public float Tx
        {
            get { return (float)matrix.mat[2, 0]; }
            set { matrix.mat[2, 0] = value; }
        }

        public float Ty
        {
            get { return (float)matrix.mat[2, 1]; }
            set { matrix.mat[2, 1] = value; }
        }

        public void Invert()
        {
            this.matrix = this.matrix.Invert();
        }

        /// <summary>
        /// Sets this matrix to this times m, with this on the left, so the order of the operands
        /// matters.
        /// </summary>
        public void StrassenMultiple(DBMatrix m)
        {
            this.matrix = this.matrix * m.matrix;
        }
    }
}
