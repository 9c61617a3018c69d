/*
 * Holds a titled list of bus segments and finds one by its title. The constructor starts with an
 * empty list and an empty title, so a lookup works before anything is added.
 */
using System;
using System.Collections.Generic;

namespace AppFrameWork
{
    public class BusInfo
    {
        private string m_Title;
        private List<IBusSegment> m_BusSegment;

        public string Title
        {
            get
            { return m_Title; }
            set
            { m_Title = value; }
        }

        public List<IBusSegment> BusSegment
        {
            get
            { return m_BusSegment; }
            set
            { m_BusSegment = value; }
        }

        /// <summary>
        /// Scans the list in order and returns the first segment whose Title equals name. The
        /// result is null when nothing matches, and also when the list has been set to null,
        /// because that exception is swallowed.
        /// </summary>
        public IBusSegment GetBusSegment(string name)
        {
            IBusSegment retBus = null;
            try
            {
                foreach (IBusSegment objBus in m_BusSegment)
                {
                    if (objBus.Title == name)
                    {
                        retBus = objBus;
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }
            return retBus;
        }

        public BusInfo()
        {
            m_BusSegment = new List<IBusSegment>();
            m_Title = "";
        }
    }
}
