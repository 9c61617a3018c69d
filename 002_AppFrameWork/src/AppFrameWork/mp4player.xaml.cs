/*
 * Hosts a WPF media element declared in this control's markup as mediaElement; its one active
 * behavior starts playback of that element when a drag operation leaves it.
 */
using Microsoft.Win32;
using Path = System.IO.Path;
using System.IO;
using System.IO.Packaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Policy;
using System.Windows.Forms;
using System.Windows;

namespace AppFrameWork
{
    /// <summary>
    /// MP4Player.xaml 的交互逻辑
    /// </summary>
    public partial class MP4Player : System.Windows.Controls.UserControl
    {
        public MP4Player()
        {
            // Loads the markup and sets the mediaElement field, which the drag handler below
            // depends on.
            InitializeComponent();
        }
        public void Play()
        {

        }

        private void MediaElement_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            // Playback starts on drag leave alone; entering or dropping does nothing here.
            mediaElement.Play();
        }

        private void MediaElement_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void MediaElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
    }
}
