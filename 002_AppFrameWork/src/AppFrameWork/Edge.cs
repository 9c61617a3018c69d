/*
 * Holds a threshold level with a hysteresis band around it, exposed as Reference plus HighRef and
 * LowRef bounds. It can be built from absolute values or from percentages of a low-to-high span.
 * The bounds are computed only in the constructors, so setting Reference or Hysterisis later
 * leaves HighRef and LowRef unchanged.
 */
using System;

namespace AppFrameWork
{
    public class Edge
    {
        private EdgeType m_Type;
        private Double m_Reference;
        private Double m_Hysterisis;
        private Double m_HighRef;
        private Double m_LowRef;

        public EdgeType Type
        {
            set { this.m_Type = value; }
            get { return this.m_Type; }
        }

        public Double Reference
        {
            get { return this.m_Reference; }
            set { this.m_Reference = value; }
        }

        public Double Hysterisis
        {
            get { return this.m_Hysterisis; }
            set { this.m_Hysterisis = value; }
        }

        public Edge(Double absReference, Double absHysterisys, EdgeType edgeType)
        {
            this.m_Reference = absReference;
            this.m_Hysterisis = absHysterisys;
            // absHysterisys is used as given, so a negative value puts HighRef below LowRef.
            this.m_HighRef = this.m_Reference + this.m_Hysterisis;
            this.m_LowRef = this.m_Reference - this.m_Hysterisis;
            this.m_Type = edgeType;
        }

        public Edge(Double percentReference, Double percentHysterisys, Double high, Double low, EdgeType edgeType)
        {
            // Percentages are measured from low toward high: with high 10 and low 0, 50 and 10
            // percent give reference 5 and hysteresis 1, so HighRef is 6 and LowRef is 4.
            this.m_Reference = low + (high - low) * (percentReference / 100.0);
            // Abs keeps the band non-negative even when high is below low.
            this.m_Hysterisis = Math.Abs((high - low) * (percentHysterisys / 100.0));
            this.m_HighRef = this.m_Reference + this.m_Hysterisis;
            this.m_LowRef = this.m_Reference - this.m_Hysterisis;
            this.m_Type = edgeType; 
        }

        public Double HighRef
        {
            get { return this.m_HighRef; }
            set { this.m_HighRef = value; }
        }

        public Double LowRef
        {
            get { return this.m_LowRef; }
            set { this.m_LowRef = value; }
        }
    }
}
