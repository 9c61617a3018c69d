/*
 * Groups the signals, bus segments, annotations and markers of one display under a title.
 * Construction calls Initialize, which gives each part a new empty container. ClearResults later
 * empties those containers in place.
 */
using System;
using System.Collections.Generic;

namespace AppFrameWork
{
    public class DisplayInfo
    {
        private string m_Title;

        private SignalInfo m_Signals;
        private BusInfo m_Bus;
        private AnnotationInfo m_Annotation;
        private List<Marker> m_Markers;

        public string Title
        {
            get
            { return m_Title; }
            set
            { m_Title = value; }
        }

        public SignalInfo Signals
        {
            get
            { return m_Signals; }
            set
            { m_Signals = value; }
        }

        public BusInfo Bus
        {
            get
            { return m_Bus; }
            set
            { m_Bus = value; }
        }

        public AnnotationInfo Annotation
        {
            get { return m_Annotation; }
            set { m_Annotation = value; }
        }


        public DisplayInfo()
        {
            Initialize();
        }

        /// <summary>
        /// Replaces all four containers with new ones, so anything still holding an old container
        /// no longer sees this object's contents. Title is left as it was.
        /// </summary>
        public void Initialize()
        {
            m_Annotation = new AnnotationInfo();
            m_Signals = new SignalInfo();
            m_Bus = new BusInfo();
            m_Markers = new List<Marker>();
        }

        /// <summary>
        /// Clears the containers in a fixed order and swallows any exception, so if one container
        /// is null, the ones after it stay filled. It returns true in every case.
        /// </summary>
        public bool ClearResults()
        {
            try
            {
                m_Signals.Signals.Clear();
                m_Bus.BusSegment.Clear();
                m_Markers.Clear();
                m_Annotation.AnnotationSegment.Clear();
            }
            catch (Exception)
            {

            }
            return true;
        }
        public List<Marker> Markers
        {
            get
            {
                return m_Markers;
            }
            set
            {
                m_Markers = value;
            }
        }

    }
}
