/*
 * Holds one bus item: its start and stop positions, text data, a 10-bit value, a descrambled
 * value, a direction flag and a colour index. Every constructor goes through Initialze, which sets
 * the direction to true and the descrambled value to 0. Each field is public and also exposed
 * through a property over the same storage.
 */
using System.Collections;

namespace AppFrameWork
{
    public class BusElement : IBusElement
    {

       public int m_DeScrambledValue;
       public string m_Data;
       public int m_10BitValue;
       public double m_StartIndex;
       public double m_StopIndex;
       public bool m_IsRightDirected;
       public byte m_ColorIndex;
              
     public int Data_DeScrambledValue
     {
         set { m_DeScrambledValue = value; }
         get { return m_DeScrambledValue; }
     }

     public int Data_10BitValue
     {
         set { m_10BitValue = value; }
         get { return m_10BitValue; }
     }
          //formerly wsBusElement->color;
     public byte ColorIndex
     {
         set { m_ColorIndex = value; }
         get { return m_ColorIndex; }
     }
     //formerly wsBusElement->isRightDirected;
     public bool IsRightDirected
     {
         set { m_IsRightDirected = value; }
         get { return m_IsRightDirected; }
     }
     //formerly wsBusElement->startIndex;
     public double StartIndex
     {
         set { m_StartIndex = value; }
         get { return m_StartIndex; }
     }
     //formerly wsBusElement->stopIndex;
     public double StopIndex
     {
         set { m_StopIndex = value; }
         get { return m_StopIndex; }
     }

     //formerly wsBusElement->data;
     public string Data
     {
         set { m_Data = value; }
         get { return m_Data; }
     }


     
     


        #region constructors
        /// <summary>
        /// Empty item: positions 0, empty data, 10-bit value 0, colour 0.
        /// </summary>
        public BusElement()
        {
            Initialze( 0,0,"",0,true,0);
           
        }

        /// <summary>
        /// A single position: the stop index stays 0 rather than matching index.
        /// </summary>
        public BusElement(double index, string data )
        {
            Initialze ( index , 0 , data , 0  , true , 0 );

        }

        public BusElement(double stIndex, double spIndex, string data, byte  color) 
        {
            Initialze(stIndex, spIndex, data, 0, true ,color);
        }

        public BusElement(double stIndex, double spIndex  , int data10Bit , byte color )
        {
            Initialze(stIndex, spIndex,"",data10Bit,true,color);
        }

        public BusElement(double stIndex  , double spIndex , int i10BitValue)
        {
            Initialze (stIndex ,spIndex, "" ,i10BitValue ,true , 0);
        }

        #endregion


        /// <summary>
        /// Returns five entries in this order: start, stop, data text, direction, colour. The
        /// 10-bit and descrambled values are left out. The method is virtual, so a subclass can
        /// supply a different row.
        /// </summary>
        public virtual ArrayList GetResultTableArray()
        {
            ArrayList rec = new ArrayList();

            rec.Add(m_StartIndex);
            rec.Add(m_StopIndex);
            rec.Add(Data);
            rec.Add(IsRightDirected);
            rec.Add(ColorIndex);

            return rec;
        }

        #region Initializer
        /// <summary>
        /// Sets every field, including m_DeScrambledValue to 0, so calling it on an existing item
        /// discards a value set through Data_DeScrambledValue.
        /// </summary>
        public void Initialze( double stIndex, double spIndex, string strData, int i10BitValue , bool IsRight, byte color )
        {
            m_Data = strData;

            m_StartIndex = stIndex;

            m_StopIndex = spIndex;

            m_IsRightDirected = IsRight;

            m_ColorIndex = color;

            m_10BitValue = i10BitValue;

            m_DeScrambledValue = 0;

        }
        #endregion
     
               
    }
}
