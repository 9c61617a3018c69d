/*
 * Video splash that plays through the MP4Player hosted in an ElementHost and closes on the same
 * rules as SplashScreen. Its tick is 1000 ms, so the earliest close is about 11 seconds in. Unlike
 * SplashScreen, its constructor has no try block, so an exception there reaches the caller.
 */
using System;
using System.Windows.Forms;
using AppFrameWork;

namespace HostApplication
{
    public partial class SplashScreenVideo : Form
    {
        Host m_Host = null;
        int m_TickCount = 0;
        public SplashScreenVideo(Host host)
        {
            m_Host = host;
            InitializeComponent();
            m_TickCount = 0;
            timerSplashScreen.Start();
        }
        private void exit()
        {
                      
            try
            {
                m_Host.IsAppLoaded = false;
                base.Dispose();
            }
            catch (Exception Ex)
            {

            }
        }
        private void timerSplashScreen_Tick(object sender, EventArgs e)
        {
            try
            {
                if (m_Host != null)
                {
                    if (m_Host.IsAppLoaded == true)
                    {
                        // m_TickCount counts from 0, so this check first passes on the eleventh
                        // tick.
                        if (m_TickCount >= 10)
                        {
                            try
                            {
                                timerSplashScreen.Stop();
                                this.exit();
                            }
                            catch (Exception Ex)
                            {

                            }
                        }
                    }
                    // About 52 seconds in, the form gives up top-level status and sends itself
                    // back, whether loading has finished or not.
                    if (m_TickCount > 50)
                    {
                        this.TopLevel = false;
                        this.SendToBack();
                    }
                    m_TickCount = m_TickCount + 1;
                }
            }
            catch (Exception Ex)
            {

            }
        }
    }
}
