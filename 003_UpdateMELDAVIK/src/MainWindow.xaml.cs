/*
 * Runs the update window's code-behind: sizing, fade animations, hover colors, and the click
 * actions for install, cancel, info and the support link. The constructor reads the ViewModel's
 * ErrorLoad flag from DataContext. On success it sizes the window for the screen and fades it in;
 * otherwise it queues an error box that shuts the application down. Install hands the work to the
 * ViewModel's InstallCommand, while cancel empties the backup data folder and closes the
 * application after a fade-out. The info panel opens and closes through two chained animations, so
 * the container and its content always change in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


namespace UpdateMELDAVIK
{
    /// <summary>
    /// Логика взаимодействия для view.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // DataContext must already hold a ViewModel here; any other value makes the as-cast
            // yield null, and reading ErrorLoad then throws.
            if (!(DataContext as ViewModels.ViewModel).ErrorLoad)
            {
                // Screens taller than 800 units get a fixed 800 by 550 size. A height of exactly
                // 720 gets minimum sizes plus the ratio rule. Every other height, including
                // exactly 800, gets only the ratio rule.
                if (SystemParameters.VirtualScreenHeight > 800)
                {
                    this.Height = 800;
                    this.Width = 550;
                }
                else if (SystemParameters.VirtualScreenHeight == 720)
                {
                    this.MinHeight = 680;
                    this.MinWidth = 468;
                    // Width is set on Loaded because ActualHeight is only known after layout. The
                    // factor 0.6875 is 550/800, the same aspect as the fixed size, so a height of
                    // 680 gives 467.5, just under the 468 minimum, which then takes over.
                    this.Loaded += delegate { this.Width = this.ActualHeight * 0.6875; };
                }
                else
                {
                    this.Loaded += delegate { this.Width = this.ActualHeight * 0.6875; };
                }

                var storyboard = new Storyboard();
                // Fades the window's opacity to 1 over one second with an ease-out curve, after a
                // one-second delay.
                var opacityAnimation = new DoubleAnimation { To = 1, Duration = TimeSpan.FromSeconds(1), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }, BeginTime = TimeSpan.FromSeconds(1) };
                storyboard.Children.Add(opacityAnimation);
                Storyboard.SetTarget(storyboard, Application.Current.MainWindow);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
                storyboard.Begin();
            }
            else
            {
                // Queued at ApplicationIdle so the message box appears only after the constructor
                // has returned and pending dispatcher work has run, not while the window is still
                // being built.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    MessageBoxResult result = MessageBox.Show(Application.Current.MainWindow, "Ошибка чтения файла инициализации. Программа будет закрыта.", "UpdateMELDAVIK", MessageBoxButton.OK, MessageBoxImage.Error);
                    if (result == MessageBoxResult.OK)
                    {
                        Application.Current.Shutdown();
                    }
                }));
            }
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // The cursor override is cleared in finally, so it resets even when DragMove throws,
            // as it does when the left button is no longer pressed.
            base.OnMouseLeftButtonDown(e);
            Mouse.OverrideCursor = System.Windows.Input.Cursors.ScrollAll;
            try
            {
                DragMove();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void CancelUpd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Drops the last folder of the executable's directory and appends the backup path,
                // so C:\App\bin becomes C:\App\Backups\DATA\. If the path has no backslash,
                // LastIndexOf returns -1 and the prefix is empty, which leaves a relative path.
                string PathUpd = path.Remove(path.LastIndexOf("\\") + 1) + "Backups\\DATA\\";

                DirectoryInfo dInfo = new DirectoryInfo(PathUpd);
                // Files in all subfolders are deleted first, then the top-level subfolders; the
                // DATA folder itself is kept. A missing folder or a locked file throws into the
                // catch, so the window stays open and part of the data may already be gone.
                FileInfo[] files = dInfo.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo file in files)
                {
                    File.Delete(file.FullName);
                }
                DirectoryInfo[] dires = dInfo.GetDirectories();
                foreach (var dire in dires)
                {
                    Directory.Delete(dire.FullName, true);
                }
                var storyboard = new Storyboard();
                var opacityAnimation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromSeconds(0.5), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
                storyboard.Children.Add(opacityAnimation);
                Storyboard.SetTarget(storyboard, Application.Current.MainWindow);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
                // Shutdown waits until the half-second fade has finished.
                storyboard.Completed += (s, a) => { Application.Current.Shutdown(); };
                storyboard.Begin();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Update MELDAVIK: Отмена установки");
            }
        }

        private void Text_MouseMove(object sender, MouseEventArgs e)
        {
            TextBlock tx = sender as TextBlock;
            // Shared hover color; each text style has its own MouseLeave handler below that
            // restores its resting color.
            tx.Foreground = new SolidColorBrush(Color.FromArgb(255, 29, 115, 214));
        }

        private void Text_MouseLeaveWhite(object sender, MouseEventArgs e)
        {
            TextBlock tx = sender as TextBlock;
            tx.Foreground = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        }

        private void Text_MouseLeaveBlue(object sender, MouseEventArgs e)
        {
            TextBlock tx = sender as TextBlock;
            tx.Foreground = new SolidColorBrush(Color.FromRgb(16, 65, 122));
        }

        private void Text_MouseLeaveBlack(object sender, MouseEventArgs e)
        {
            TextBlock tx = sender as TextBlock;
            // An alpha of 153 out of 255 makes this black about 60% opaque.
            tx.Foreground = new SolidColorBrush(Color.FromArgb(153, 0, 0, 0));
        }


        private void Exit_MouseMove(object sender, MouseEventArgs e)
        {
            // Exit and ExitActive are swapped through opacity alone, so both keep their place in
            // the layout.
            Exit.Opacity = 0;
            ExitActive.Opacity = 1;
        }

        private void Exit_MouseLeave(object sender, MouseEventArgs e)
        {
            Exit.Opacity = 1;
            ExitActive.Opacity = 0;
        }

        /// <summary>
        /// The Border's Child must be a TextBlock, or the cast yields null and this line throws.
        /// </summary>
        private void BorderGreen_MouseMove(object sender, MouseEventArgs e)
        {
            ((sender as Border).Child as TextBlock).Foreground = new SolidColorBrush(Color.FromArgb(255, 29, 115, 214));
        }

        private void BorderGreen_MouseLeave(object sender, MouseEventArgs e)
        {
            ((sender as Border).Child as TextBlock).Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }

        private void BorderGray_MouseLeave(object sender, MouseEventArgs e)
        {
            ((sender as Border).Child as TextBlock).Foreground = new SolidColorBrush(Color.FromArgb(153, 0, 0, 0));
        }

        private void InstallUpd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var storyboard = new Storyboard();
            var opacityAnimation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromSeconds(.7), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
            storyboard.Children.Add(opacityAnimation);
            Storyboard.SetTarget(storyboard, StartGrid);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
            // Collapsing the grid after the fade frees its space, and the invisible grid no longer
            // takes clicks.
            storyboard.Completed += (s, a) =>
            {
                StartGrid.Visibility = Visibility.Collapsed;
            };
            // The install command runs as soon as the fade starts, not when it ends, so the two
            // proceed at the same time.
            storyboard.Begin();
            (DataContext as ViewModels.ViewModel).InstallCommand.Execute(null);
        }

        private void Minimize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        private void Info_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Info is made visible first so its fade-in can be seen; InfoContent becomes visible
            // and fades in only after Info's animation completes.
            Info.Visibility = Visibility.Visible;
            var storyboard = new Storyboard();
            var opacityAnimation = new DoubleAnimation { To = 1, Duration = TimeSpan.FromSeconds(.6), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
            storyboard.Children.Add(opacityAnimation);
            Storyboard.SetTarget(storyboard, Info);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
            storyboard.Completed += (s, a) =>
            {
                InfoContent.Visibility = Visibility.Visible;
                var storyboard1 = new Storyboard();
                var opacityAnimation1 = new DoubleAnimation { To = 1, Duration = TimeSpan.FromSeconds(.6), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
                storyboard1.Children.Add(opacityAnimation1);
                Storyboard.SetTarget(storyboard1, InfoContent);
                Storyboard.SetTargetProperty(opacityAnimation1, new PropertyPath(OpacityProperty));
                storyboard1.Begin();
            };
            storyboard.Begin();
        }

        private void InfoClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var storyboard = new Storyboard();
            var opacityAnimation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromSeconds(.6), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
            storyboard.Children.Add(opacityAnimation);
            Storyboard.SetTarget(storyboard, InfoContent);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
            // Closing reverses the opening order: the content fades out and collapses first, then
            // the Info container fades out and collapses.
            storyboard.Completed += (s, a) =>
            {
                InfoContent.Visibility = Visibility.Collapsed;
                var storyboard1 = new Storyboard();
                var opacityAnimation1 = new DoubleAnimation { To = 0, Duration = TimeSpan.FromSeconds(.6), EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut } };
                storyboard1.Children.Add(opacityAnimation1);
                Storyboard.SetTarget(storyboard1, Info);
                Storyboard.SetTargetProperty(opacityAnimation1, new PropertyPath(OpacityProperty));
                storyboard1.Completed += (a1, a2) => { Info.Visibility = Visibility.Collapsed; };
                storyboard1.Begin();
            };
            storyboard.Begin();
        }

        private void EmailLinkOnView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // If the process cannot be found or started, the exception message is shown in
                // place of the mail sender.
                System.Diagnostics.Process.Start("SMTPMailSender.exe", "support@mail.example");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Обновление СПФИ: загрузка SmtpMailSender.exe");
            }
        }

    }
}
