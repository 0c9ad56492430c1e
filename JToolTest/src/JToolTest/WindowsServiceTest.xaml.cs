using JTool.Helpers;
using System;
using System.Windows;

namespace JToolTest
{
    /// <summary>
    /// WindowsServiceTest.xaml 的交互逻辑
    /// </summary>
    public partial class WindowsServiceTest : Window
    {
        public WindowsServiceTest()
        {
            InitializeComponent();
            // The combo boxes hold the enum values themselves, so SelectedItem casts straight back
            // in Install.
            startType.ItemsSource = Enum.GetValues(typeof(WindowsServiceStartType));
            // Defaults are preselected so the casts in Install never meet a null selection.
            startType.SelectedItem = WindowsServiceStartType.Demand;
            owner.ItemsSource = Enum.GetValues(typeof(WindowsServiceOwner));
            owner.SelectedItem = WindowsServiceOwner.LocalSystem;
        }

        private void Install_Click(object sender, RoutedEventArgs e) => Show("Install", WindowsServiceHelper.Install(serviceName.Text, displayName.Text,
            path.Text, (WindowsServiceStartType)startType.SelectedItem, (WindowsServiceOwner)owner.SelectedItem, account.Text, password.Password));

        private void Uninstall_Click(object sender, RoutedEventArgs e) => Show("Uninstall", WindowsServiceHelper.Uninstall(serviceName.Text));

        private void Start_Click(object sender, RoutedEventArgs e) => Show("Start", WindowsServiceHelper.Start(serviceName.Text));

        private void Stop_Click(object sender, RoutedEventArgs e) => Show("Stop", WindowsServiceHelper.Stop(serviceName.Text));

        /// <summary>
        /// Prints whatever state the helper returns for the name as typed.
        /// </summary>
        private void State_Click(object sender, RoutedEventArgs e) => result.Text = $"State: {WindowsServiceHelper.GetState(serviceName.Text)}";

        /// <summary>
        /// The helpers only return bool, so only success or failure can be shown.
        /// </summary>
        private void Show(string action, bool done) => result.Text = $"{action} {(done ? "succeeded" : "failed")}";
    }
}
