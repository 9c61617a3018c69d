/*
 * Pairs one numeric edge value with an EdgeType. The parameterless constructor starts at 0 with
 * EdgeType.NO_EDGE, and both properties can be reassigned freely afterwards.
 */
using System;
using System.Windows.Forms;
namespace AppFrameWork
{
    public class EdgeData
    {
        private double m_EdgeValue;
        private EdgeType m_Type;

        public double EdgeValue
        {
            get { return m_EdgeValue; }
            set { m_EdgeValue = value; }
        }

        public EdgeType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public EdgeData()
        {
            m_EdgeValue = 0;
            m_Type = EdgeType.NO_EDGE;
        }

        public EdgeData(double edgeVal, EdgeType type)
        {
            m_EdgeValue = edgeVal;
            m_Type = type;
        }
    }
}
