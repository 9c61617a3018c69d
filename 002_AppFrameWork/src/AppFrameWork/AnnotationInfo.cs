/*
 * Groups annotation segments under a title; the constructor starts with an empty title and an
 * empty list, so callers can add segments at once without a null check.
 */
using System.Collections.Generic;

namespace AppFrameWork
{
    /// <summary>
    /// Class which defines the annotaiton information for a signal.
    /// </summary>

    public class AnnotationInfo
    {
        #region Properties
            private string m_Title;
            private List<AnnotationSegment> m_AnnotationSegment;

             public string Title
            {
                get { return m_Title; }
                set { m_Title = value; }
            }

            /// <summary>
            /// The setter stores whatever reference is given, so assigning null brings back a null
            /// list.
            /// </summary>
            public List<AnnotationSegment> AnnotationSegment
            {
                get { return m_AnnotationSegment; }
                set { m_AnnotationSegment = value; }
            }
        #endregion

        #region Constructor
        public AnnotationInfo()
        {
            m_AnnotationSegment = new List<AnnotationSegment>();
            m_Title = "";
        }
        #endregion

    }
}
