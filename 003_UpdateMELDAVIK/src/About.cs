/*
 * Fills the window's three text lines with the installed complex and installer versions read from
 * HKLM, then sizes the window from the screen height and fades in the application's main window.
 * The folder holding the running assembly picks the registry branch: a path containing "ITS_PKS"
 * uses the client key, any other path uses the gateway key. A registry read that fails anywhere
 * replaces the text with an error message. The remaining handlers are wired from the XAML: hover
 * colours for text links, swapping the exit images, shutting down on the exit click and starting
 * the mail sender.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace UpdateMELDAVIK
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();

            // Directory of the executing assembly, not the working directory, so the branch choice
            // does not depend on how the program was launched.
            string Location;
            try
            {
                Location = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                if (Location.Contains("ITS_PKS"))
                {
                    using Microsoft.Win32.RegistryKey updateClient = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_PKS\Options\Client");
                    // A missing key or value gives null here, and the resulting exception is
                    // handled by the outer catch, which shows the error text.
                    String CurrentUpdVersion = updateClient.GetValue("UpdateVersion").ToString();
                    // Tries the PKSVersion value first; if it is absent, the null ToString throws
                    // and the catch relabels the complex and reads PKVVersion instead.
                    try
                    {
                        CurrentComplex.Text = "Текущая версия ПК \"Связь\"";
                        CurrentVersion.Text = CurrentUpdVersion;
                        CurrentInstall.Text = "Версия инсталлятора " + updateClient.GetValue("PKSVersion").ToString();
                    }
                    catch (Exception)
                    {
                        // Overwrites the label already set before the throw, so the first branch's
                        // label never remains alongside the fallback value.
                        CurrentComplex.Text = "Комплекс взаимодействия с ПК \"Связь\"";
                        CurrentVersion.Text = CurrentUpdVersion;
                        CurrentInstall.Text = "Версия инсталлятора " + updateClient.GetValue("PKVVersion").ToString();
                    }
                }
                else
                {
                    using Microsoft.Win32.RegistryKey updateClient = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_GATE\Options\GATE");
                    String CurrentUpdVersion = updateClient.GetValue("UpdateVersion").ToString();
                    CurrentComplex.Text = "Текущая версия ПТК \"Шлюз\"";
                    CurrentVersion.Text = CurrentUpdVersion;
                    CurrentInstall.Text = "Версия инсталлятора " + updateClient.GetValue("GateVersion").ToString();
                }
            }
            catch (Exception)
            {
                // Blanks both version lines so no partial values from a read that failed halfway
                // stay visible.
                CurrentComplex.Text = "Ошибка, при получении версии комплекса.";
                CurrentVersion.Text = "";
                CurrentInstall.Text = "";
            }

            // Screens taller than 800 get a fixed 800×800 window. Exactly 720 gets minimums of
            // 680, and every other height gives minimums of 720; for example, 768 leads to
            // 720×720.
            if (SystemParameters.VirtualScreenHeight > 800)
            {
                this.Height = 800d;
                this.Width = 800d;
            }
            else
                if (SystemParameters.VirtualScreenHeight == 720)
                {
                    this.MinHeight = 680d;
                    this.MinWidth = 680d;
                }
                else
                {
                    this.MinHeight = 720d;
                    this.MinWidth = 720d;
                }

            //Creating the Storyboard
            Storyboard storyboard = new Storyboard();
            // Animates from the current opacity up to 1 after a one-second delay and over one
            // second, slowing toward the end.
            DoubleAnimation doubleAnimation = new DoubleAnimation
            {
                To = 1.0,
                Duration = TimeSpan.FromSeconds(1),
                EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut },
                BeginTime = TimeSpan.FromSeconds(1)
            };
            storyboard.Children.Add(doubleAnimation);
            // The target is the application's main window, not this About window.
            Storyboard.SetTarget(storyboard, Application.Current.MainWindow);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(UIElement.OpacityProperty));
            storyboard.Begin();
        }

        private void Text_MouseMove(object sender, MouseEventArgs e)
        {
            TextBlock t = sender as TextBlock;
            t.Foreground = new SolidColorBrush(Color.FromArgb(255, 29, 115, 214));
        }

        private void Text_MouseLeaveWhite(object sender, MouseEventArgs e)
        {
            TextBlock t = sender as TextBlock;
            t.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        private void Text_MouseLeaveBlue(object sender, MouseEventArgs e)
        {
            TextBlock t = sender as TextBlock;
            t.Foreground = new SolidColorBrush(Color.FromRgb(16, 65, 122));
        }

        /// <summary>
        /// The two exit images overlap, and hovering shows the highlighted one by swapping their
        /// opacities.
        /// </summary>
        private void Exit_MouseMove(object sender, MouseEventArgs e)
        {
            Exit.Opacity = 0;
            ExitActive.Opacity = 1;
        }

        private void Exit_MouseLeave(object sender, MouseEventArgs e)
        {
            Exit.Opacity = 1;
            ExitActive.Opacity = 0;
        }

        private void CancelUpd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        private void EmailLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Starts the external sender with the support address as its argument. A launch
                // failure, such as a missing executable, is shown in a message box.
                System.Diagnostics.Process.Start("SMTPMailSender.exe", "support@vendor.example");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Обновление СПФИ: загрузка SmtpMailSender.exe");
            }
        }
    }
}
