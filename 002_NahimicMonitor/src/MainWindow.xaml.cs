namespace NahimicMonitor
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // App initialises only the package that it found, so only that package's controls
            // are enabled.
            ProfileNameBox.IsEnabled = SetProfileButton.IsEnabled = RenderStateBox.IsEnabled = App.sNahimicRegPath != "";
            VREnableButton.IsEnabled = VRDisableButton.IsEnabled = App.sNahimicVRRegPath != "";
            ReadNahimicState();
        }

        /// <summary>
        /// Shows the profile name and render state as the library reports them, so a refused set
        /// shows the state as it is.
        /// </summary>
        private void ReadNahimicState()
        {
            if (App.sNahimicRegPath == "")
            {
                return;
            }
            string sProfileName;
            App.GetCurrentProfileName(out sProfileName);
            ProfileNameBox.Text = sProfileName;
            RenderStateBox.IsChecked = App.GetRenderState();
        }

        void SetProfileButton_Click(object sender, RoutedEventArgs e)
        {
            App.SetCurrentProfileName(ProfileNameBox.Text);
            ReadNahimicState();
        }

        void RenderStateBox_Click(object sender, RoutedEventArgs e)
        {
            App.SetRenderState(RenderStateBox.IsChecked == true);
            ReadNahimicState();
        }

        void VREnableButton_Click(object sender, RoutedEventArgs e)
        {
            App.SetVRStateEnable();
            ReadNahimicState();
        }

        void VRDisableButton_Click(object sender, RoutedEventArgs e)
        {
            App.SetVRStateDisable();
            ReadNahimicState();
        }
    }
}
