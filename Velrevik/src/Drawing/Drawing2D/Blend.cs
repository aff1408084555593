using System;
namespace Velrevik.Drawing.Drawing2D
{
    /// <summary>
    /// Specifies blend factors and positions for gradient brushes.
    /// </summary>
    public sealed class Blend
    {
        /// <summary>The positions along a gradient line.</summary>
        private float[] positions;
        /// <summary>The blend factors.</summary>
        private float[] factors;

        
        /// <summary>
        /// Initializes a new instance of the <see cref="Blend"/> class.
        /// </summary>
        public Blend()
        {
            positions = new float[1];
            factors = new float[1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Blend"/> class from an array of real numbers that specify positions along a gradient line and an array of real numbers that specify blend factors
        ///  for each corresponding position.
        /// </summary>
        /// <param name="count">Specifies the number of elements in the array of blend factors and the array of blend positions</param>
        public Blend(int count)
        {
            positions = new float[count];
            factors = new float[count];
        }


        /// <summary>
        /// Gets or sets an array of real numbers that specify percentages along the gradient line.
        /// </summary>
        /// <value>An array of real numbers that specify percentages along the gradient line.</value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="value"/> parameter must have at least 2 elements.</exception>
        public float[] Positions
        {
            get { return positions; }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value.Length < 2)
                {
                    throw new ArgumentException("Positions array must contain at least 2 values");
                }
                positions = value;
            }
        }

        /// <summary>
        /// Gets or sets an array of real numbers that specify blend factors.
        /// </summary>
        /// <value>An array of real numbers that specify blend factors.</value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="value"/> parameter must have at least 2 elements.</exception>
        public float[] Factors
        {
            get { return factors; }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (value.Length < 2)
                {
                    throw new ArgumentException("Factors array must contain at least 2 values");
                }
                factors = value;
            }
        }
    }
}
