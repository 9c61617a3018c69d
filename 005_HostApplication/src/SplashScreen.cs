/*
 * Borderless topmost splash form that polls the shared Host on each timer tick (500 ms per the
 * designer). It disposes itself once the host reports it is loaded and at least ten ticks have
 * passed, so it stays up for no less than about 5.5 seconds.
 */
using System;
using System.Windows.Forms;
using AppFrameWork;


namespace HostApplication
{
    public partial class SplashScreen : Form
    {
        Host m_Host = null;
        int m_TickCount = 0;
        public SplashScreen(Host host)
        {
            try
            {
                m_Host = host;
                m_Host.WriteToDebugLogger(AppFrameWork.DebugModeType.INFORMATION, "Spalsh Screen start");
                InitializeComponent();
                m_TickCount = 0;
                timerSplashScreen.Start();
            }
            catch (Exception Ex)
            {

            }
        }
        private void exit()
        {
            try
            {
                // Clears the shared loaded flag before disposing the form.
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
                    // From the 52nd tick, about 26 seconds in, the form stops being a top-level
                    // window and drops behind others even if loading has not finished.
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
