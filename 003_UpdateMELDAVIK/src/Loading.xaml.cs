/*
 * Shows a splash-style window that registers shell "open" commands for one file extension and
 * creates a Backups folder next to the program's directory. The constructor takes a silent flag
 * and a switch string; RegComplex does the registry and folder work for the one extension that
 * string selects. With the flag clear, a chain of storyboards fades greeting and progress texts in
 * and out and calls RegComplex partway through. It then shuts down with code 0 on success or shows
 * the error text. With the flag set, the main window is collapsed, RegComplex runs at once and the
 * app exits with 0, or with 1 after a message box. The mouse handlers only recolour texts, run the
 * Info panel fade and the cancel fade-out.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.IO;
using System.Reflection.Emit;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Reflection;
using Ionic.Zip;
using System.Windows.Resources;

namespace UpdateMELDAVIK
{
    /// <summary>
    /// Interaction logic for Loading.xaml
    /// </summary>
    public partial class Loading : Window
    {

        /// <summary>
        /// Passed unchanged to RegComplex; only "/regUGTW", "/regUPKS" and "/regUPKV" cause any
        /// work, and any other value, null included, completes without an exception.
        /// </summary>
        public string registration { get; set; }

        /// <summary>
        /// True selects the silent path in the constructor, which skips every animation and any
        /// visible outcome except an error message box.
        /// </summary>
        public bool hide { get; set; }

        /// <summary>
        /// Both properties are assigned before InitializeComponent, and all of the work (sizing,
        /// animation setup, registration) happens inside this constructor, so creating the window
        /// starts the process.
        /// </summary>
        public Loading(bool _silence, string reg)
        {
            hide = _silence;
            registration = reg;

            InitializeComponent();


            // Screens taller than 800 get a fixed 550x800 window. Any other height keeps the XAML
            // height and sets width to 11/16 of the rendered height once loaded: for example, an
            // ActualHeight of 640 gives a width of 440. Heights from 721 to 800 also take that
            // else branch.
            if (SystemParameters.VirtualScreenHeight > 800)
            {
                Height = 800;
                Width = 550;
            }
            else if (SystemParameters.VirtualScreenHeight == 720)
            {
                // Only an exact 720 virtual screen height gets minimum sizes. 680 * 11 / 16 =
                // 467.5, which roughly matches the 468 minimum width.
                MinHeight = 680;
                MinWidth = 468;
                // ActualHeight is only meaningful after layout, hence the Loaded event rather than
                // setting Width directly here.
                Loaded += delegate { Width = ActualHeight * 11 / 16; };
            }
            else
            {
                Loaded += delegate { Width = ActualHeight * 11 / 16; };
            }


            // Every storyboard below is built up front but started only through the Completed
            // chain wired further down; their order of starting comes from that chain, not from
            // the order they are declared in.
            if (hide == false)
            {
                // Drives the progress dots: one tick every 0.7 s. Tick 1 shows Work_2, tick 2
                // shows Work_3, and tick 3 hides both and resets the counter, so the pattern
                // repeats every 2.1 s.
                DispatcherTimer t = new DispatcherTimer();

                // Captured by the Tick lambda, so the count survives between ticks without a
                // field.
                int ticks = 0;
                t.Start();
                t.Interval = TimeSpan.FromSeconds(0.7);
                t.Tick += (sender, args) =>
                {
                    ticks++;
                    switch (ticks)
                    {
                        case 1:
                            Work_2.Opacity = 1;
                            break;
                        case 2:
                            Work_3.Opacity = 1;
                            break;
                        case 3:
                            Work_2.Opacity = 0;
                            Work_3.Opacity = 0;
                            ticks = 0;
                            break;
                    }
                };

                // Fades Text_Hello out over 1 s after a 1 s delay; started only once the main
                // window fade-in has completed.
                Storyboard storyBoardHello = new Storyboard();

                DoubleAnimation animationOpacityHello = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromSeconds(1),
                    To = 0,
                    Duration = TimeSpan.FromSeconds(1),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyBoardHello.Children.Add(animationOpacityHello);
                Storyboard.SetTarget(storyBoardHello, Text_Hello);
                Storyboard.SetTargetProperty(animationOpacityHello, new PropertyPath(UIElement.OpacityProperty));


                // Fades Text_Hello_2 in over 2 s. The Completed handler here was subscribed first,
                // so it runs before the one added in the chain below. That starts the 2 s-delayed
                // hide before storyBoardWork is begun.
                Storyboard storyBoardHello2 = new Storyboard();

                DoubleAnimation animationOpacityHello2 = new DoubleAnimation()
                {
                    To = 1,
                    Duration = TimeSpan.FromSeconds(2),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyBoardHello2.Children.Add(animationOpacityHello2);
                Storyboard.SetTarget(storyBoardHello2, Text_Hello_2);
                Storyboard.SetTargetProperty(animationOpacityHello2, new PropertyPath(UIElement.OpacityProperty));
                // The hide runs from 2 s to 3 s after Hello2 finishes, while Text_Work's fade-in
                // has a 3 s BeginTime, so the two texts do not overlap on screen.
                storyBoardHello2.Completed += delegate
                {
                    Storyboard storyBoardHelloHide = new Storyboard();

                    DoubleAnimation animationOpacityHelloHide = new DoubleAnimation()
                    {
                        BeginTime = TimeSpan.FromSeconds(2),
                        To = 0,
                        Duration = TimeSpan.FromSeconds(1),
                        EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                    };
                    storyBoardHelloHide.Children.Add(animationOpacityHelloHide);
                    Storyboard.SetTarget(storyBoardHelloHide, Text_Hello_2);
                    Storyboard.SetTargetProperty(animationOpacityHelloHide, new PropertyPath(UIElement.OpacityProperty));

                    storyBoardHelloHide.Begin();
                };


                // Fades Text_Work in over 2 s after a 3 s delay; RegComplex runs only after this
                // storyboard completes.
                Storyboard storyBoardWork = new Storyboard();

                DoubleAnimation animationOpacityWork = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromSeconds(3),
                    To = 1,
                    Duration = TimeSpan.FromSeconds(2),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyBoardWork.Children.Add(animationOpacityWork);
                Storyboard.SetTarget(storyBoardWork, Text_Work);
                Storyboard.SetTargetProperty(animationOpacityWork, new PropertyPath(UIElement.OpacityProperty));
                // Subscribed before the chain's handler, so this hide is queued before RegComplex
                // runs. It starts 5 s later and takes 1 s, ending just as the Completed or Error
                // text begins its 6 s-delayed fade-in.
                storyBoardWork.Completed += delegate
                {
                    Storyboard storyBoardWorkHide = new Storyboard();

                    DoubleAnimation animationOpacityWorkHide = new DoubleAnimation()
                    {
                        BeginTime = TimeSpan.FromSeconds(5),
                        To = 0,
                        Duration = TimeSpan.FromSeconds(1),
                        EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                    };
                    storyBoardWorkHide.Children.Add(animationOpacityWorkHide);
                    Storyboard.SetTarget(storyBoardWorkHide, Text_Work);
                    Storyboard.SetTargetProperty(animationOpacityWorkHide, new PropertyPath(UIElement.OpacityProperty));

                    storyBoardWorkHide.Begin();
                };


                // Used on the success path: shows Text_Completed after 6 s, and its completion
                // then triggers the exit fade and shutdown.
                Storyboard storyBoardComplete = new Storyboard();

                DoubleAnimation animationOpacityComplete = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromSeconds(6),
                    To = 1,
                    Duration = TimeSpan.FromSeconds(2),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyBoardComplete.Children.Add(animationOpacityComplete);
                Storyboard.SetTarget(storyBoardComplete, Text_Completed);
                Storyboard.SetTargetProperty(animationOpacityComplete, new PropertyPath(UIElement.OpacityProperty));



                // Used on the failure path: shows the Error element after the same 6 s delay, with
                // TextError already filled with the exception message. Nothing in this chain shuts
                // the app down afterwards.
                Storyboard storyBoardError = new Storyboard();

                DoubleAnimation animationOpacityError = new DoubleAnimation()
                {
                    BeginTime = TimeSpan.FromSeconds(6),
                    To = 1,
                    Duration = TimeSpan.FromSeconds(2),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyBoardError.Children.Add(animationOpacityError);
                Storyboard.SetTarget(storyBoardError, this.Error);
                Storyboard.SetTargetProperty(animationOpacityError, new PropertyPath(UIElement.OpacityProperty));



                // Fades the application's main window to transparent over 1 s; the success path
                // chains Shutdown(0) onto its completion.
                Storyboard storyBoardExit = new Storyboard();

                DoubleAnimation animationOpacityExit = new DoubleAnimation()
                {
                    To = 0,
                    Duration = TimeSpan.FromSeconds(1),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyBoardExit.Children.Add(animationOpacityExit);
                Storyboard.SetTarget(storyBoardExit, Application.Current.MainWindow);
                Storyboard.SetTargetProperty(animationOpacityExit, new PropertyPath(UIElement.OpacityProperty));







                // First link of the chain: fades the main window in over 1 s after a 1 s delay.
                // The XAML starting opacity decides whether this is visible.
                Storyboard storyboard = new Storyboard();

                DoubleAnimation animationOpacity = new DoubleAnimation()
                {
                    To = 1,
                    Duration = TimeSpan.FromSeconds(1),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut },
                    BeginTime = TimeSpan.FromSeconds(1)
                };

                storyboard.Children.Add(animationOpacity);
                Storyboard.SetTarget(storyboard, Application.Current.MainWindow);
                Storyboard.SetTargetProperty(animationOpacity, new PropertyPath(UIElement.OpacityProperty));


                // Each handler subscribes the next storyboard's Completed handler and then begins
                // it. The order is window fade-in, Hello out, Hello2 in, Work in, registration,
                // then Completed or Error.
                storyboard.Completed += delegate
                {
                    // Tracing the delays from the constructor: the window is fully shown at about
                    // 2 s, Hello is gone at 4 s, Hello2 is in at 6 s, and Text_Work is in at about
                    // 11 s, when registration runs.
                    storyBoardHello.Completed += delegate
                    {
                        storyBoardHello2.Completed += delegate
                        {
                            // RegComplex runs synchronously on the UI thread inside this handler,
                            // so animations and the dot timer pause until the registry and folder
                            // calls return.
                            storyBoardWork.Completed += delegate
                            {
                                // The empty string marks success. An exception with an empty
                                // Message would therefore take the success path.
                                string _Error = "";
                                try
                                {
                                    RegComplex(this.registration);
                                }
                                catch (Exception Exc)
                                {
                                    _Error = Exc.Message;
                                }
                                // On success, Completed fades in, then the window fades out, then
                                // the app exits with code 0; each step waits for the previous
                                // storyboard's Completed event.
                                if (_Error == "")
                                {
                                    storyBoardComplete.Completed += delegate
                                    {
                                        storyBoardExit.Completed += delegate
                                        {
                                            App.Current.Shutdown(0);
                                        };
                                        storyBoardExit.Begin();
                                    };
                                    storyBoardComplete.Begin();
                                }
                                else
                                {
                                    // Only the exception message is shown, not its type or stack
                                    // trace.
                                    TextError.Text = _Error;
                                    storyBoardError.Begin();
                                }
                            };
                            storyBoardWork.Begin();
                        };
                        storyBoardHello2.Begin();
                    };
                    storyBoardHello.Begin();
                };
                storyboard.Begin();
            }
            else
            {
                // In silent mode the main window is collapsed before any work, so nothing is shown
                // unless registration throws.
                Application.Current.MainWindow.Visibility = Visibility.Collapsed;
                try
                {
                    // Exit code 0 means the registration finished; any exception is reported in a
                    // message box and turns into exit code 1 instead.
                    RegComplex(reg);
                    Application.Current.Shutdown(0);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, "Обновление СПФИ: Регистрация расширений");
                    Application.Current.Shutdown(1);
                }

            }

            
        }

        /// <summary>
        /// Each of the three cases does the same three steps for its own extension. It writes
        /// HKLM\Software\Classes\.ext\shell\open\command, then writes the same command under
        /// HKEY_CLASSES_ROOT\.ext and sets that key's default value to the extension without the
        /// dot. Finally it creates Backups and Backups\DATA beside the executable's folder. An
        /// unmatched argument does nothing, and exceptions from the registry or file system go to
        /// the caller.
        /// </summary>
        private void RegComplex(string _complex)
        {
            // The match is exact and case-sensitive, so "/reguptw"-style casing variants or extra
            // spaces fall through with no work and no error.
            switch (_complex)
            {
                case "/regUGTW":
                    {
                        // OpenSubKey("Classes", true) asks for write access under HKLM. Failure
                        // there or in any later call throws before the HKCR writes and folder
                        // creation, so a failed run can leave only part of the keys written.
                        Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine;
                        Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey("Software");
                        Microsoft.Win32.RegistryKey key3 = key2.OpenSubKey("Classes", true);
                        Microsoft.Win32.RegistryKey key4 = key3.CreateSubKey(".ugtw");
                        Microsoft.Win32.RegistryKey key5 = key4.CreateSubKey("shell");
                        Microsoft.Win32.RegistryKey key6 = key5.CreateSubKey("open");
                        Microsoft.Win32.RegistryKey key7 = key6.CreateSubKey("command");
                        // The default value becomes the quoted path of UpdateMELDAVIK.exe in the
                        // running assembly's folder, followed by "%1" in quotes. The shell
                        // replaces %1 with the opened file's path, so paths containing spaces
                        // survive as one argument.
                        key7.SetValue("", "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UpdateMELDAVIK.exe\" \"%1\"");


                        // HKEY_CLASSES_ROOT merges per-machine and per-user class keys, so this
                        // second write also lands in the merged view; CreateSubKey leaves an
                        // existing key in place.
                        Microsoft.Win32.RegistryKey CR1 = Microsoft.Win32.Registry.ClassesRoot;
                        Microsoft.Win32.RegistryKey shell = CR1.CreateSubKey(".ugtw");
                        shell = CR1.OpenSubKey(".ugtw", true);
                        // The default value of an extension key names the file type, here the
                        // extension without its dot.
                        shell.SetValue("", "ugtw");
                        Microsoft.Win32.RegistryKey openAnsw1 = shell.CreateSubKey("shell");
                        Microsoft.Win32.RegistryKey openpack = openAnsw1.CreateSubKey("open");
                        Microsoft.Win32.RegistryKey opencommand = openpack.CreateSubKey("command");
                        opencommand.SetValue("", "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UpdateMELDAVIK.exe\" \"%1\"");


                        // Runs on every successful case; Directory.CreateDirectory returns without
                        // error when the folder already exists, so repeated registration is
                        // harmless here.
                        string strPathToNewFolder = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                        // Keeps everything up to and including the last backslash, so the folder
                        // is created next to the executable's directory. For "C:\Apps\Update" the
                        // last backslash is at index 7, Remove(8) leaves "C:\Apps\", and the
                        // result is "C:\Apps\Backups".
                        string back = strPathToNewFolder.Remove(strPathToNewFolder.LastIndexOf("\\") + 1) + "Backups";
                        Directory.CreateDirectory(back);
                        Directory.CreateDirectory(back + "\\DATA");
                        break;
                    }
                // Identical to the case above with ".upks" and "upks" as the extension and type
                // name.
                case "/regUPKS":
                    {
                        Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine;
                        Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey("Software");
                        Microsoft.Win32.RegistryKey key3 = key2.OpenSubKey("Classes", true);
                        Microsoft.Win32.RegistryKey key4 = key3.CreateSubKey(".upks");
                        Microsoft.Win32.RegistryKey key5 = key4.CreateSubKey("shell");
                        Microsoft.Win32.RegistryKey key6 = key5.CreateSubKey("open");
                        Microsoft.Win32.RegistryKey key7 = key6.CreateSubKey("command");
                        key7.SetValue("", "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UpdateMELDAVIK.exe\" \"%1\"");


                        Microsoft.Win32.RegistryKey CR1 = Microsoft.Win32.Registry.ClassesRoot;
                        Microsoft.Win32.RegistryKey shell = CR1.CreateSubKey(".upks");
                        shell = CR1.OpenSubKey(".upks", true);
                        shell.SetValue("", "upks");
                        Microsoft.Win32.RegistryKey openAnsw1 = shell.CreateSubKey("shell");
                        Microsoft.Win32.RegistryKey openpack = openAnsw1.CreateSubKey("open");
                        Microsoft.Win32.RegistryKey opencommand = openpack.CreateSubKey("command");
                        opencommand.SetValue("", "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UpdateMELDAVIK.exe\" \"%1\"");


                        string strPathToNewFolder = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                        string back = strPathToNewFolder.Remove(strPathToNewFolder.LastIndexOf("\\") + 1) + "Backups";
                        Directory.CreateDirectory(back);
                        Directory.CreateDirectory(back + "\\DATA");
                        break;
                    }
                // Identical to the first case with ".upkv" and "upkv" as the extension and type
                // name.
                case "/regUPKV":
                    {
                        Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine;
                        Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey("Software");
                        Microsoft.Win32.RegistryKey key3 = key2.OpenSubKey("Classes", true);
                        Microsoft.Win32.RegistryKey key4 = key3.CreateSubKey(".upkv");
                        Microsoft.Win32.RegistryKey key5 = key4.CreateSubKey("shell");
                        Microsoft.Win32.RegistryKey key6 = key5.CreateSubKey("open");
                        Microsoft.Win32.RegistryKey key7 = key6.CreateSubKey("command");
                        key7.SetValue("", "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UpdateMELDAVIK.exe\" \"%1\"");


                        Microsoft.Win32.RegistryKey CR1 = Microsoft.Win32.Registry.ClassesRoot;
                        Microsoft.Win32.RegistryKey shell = CR1.CreateSubKey(".upkv");
                        shell = CR1.OpenSubKey(".upkv", true);
                        shell.SetValue("", "upkv");
                        Microsoft.Win32.RegistryKey openAnsw1 = shell.CreateSubKey("shell");
                        Microsoft.Win32.RegistryKey openpack = openAnsw1.CreateSubKey("open");
                        Microsoft.Win32.RegistryKey opencommand = openpack.CreateSubKey("command");
                        opencommand.SetValue("", "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\UpdateMELDAVIK.exe\" \"%1\"");


                        string strPathToNewFolder = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                        string back = strPathToNewFolder.Remove(strPathToNewFolder.LastIndexOf("\\") + 1) + "Backups";
                        Directory.CreateDirectory(back);
                        Directory.CreateDirectory(back + "\\DATA");
                        break;
                    }
            }
        }



        /// <summary>
        /// Hover colour for link-style TextBlocks: opaque blue (29, 115, 214). It uses an "as"
        /// cast, so it expects the handler to be attached only to TextBlock elements; any other
        /// sender gives a null reference.
        /// </summary>
        private void TextBlock_MouseMove(object sender, MouseEventArgs e)
        {
            TextBlock myTxtBlck = sender as TextBlock;
            myTxtBlck.Foreground = new SolidColorBrush(Color.FromArgb(255, 29, 115, 214));
        }
        /// <summary>
        /// Restores opaque white, the counterpart of the hover colour for texts on a dark
        /// background.
        /// </summary>
        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock myTxtBlck = sender as TextBlock;
            myTxtBlck.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }
        /// <summary>
        /// Restores a darker blue (16, 65, 122); FromRgb makes it fully opaque.
        /// </summary>
        private void Text_MouseLeaveBlue(object sender, MouseEventArgs e)
        {
            TextBlock myTxtBlck = sender as TextBlock;
            myTxtBlck.Foreground = new SolidColorBrush(Color.FromRgb(16, 65, 122));
        }
        /// <summary>
        /// Restores black with alpha 153 out of 255, about 60 % opacity, for texts on a light
        /// background.
        /// </summary>
        private void Text_MouseLeaveBlack(object sender, MouseEventArgs e)
        {
            TextBlock myTxtBlck = sender as TextBlock;
            myTxtBlck.Foreground = new SolidColorBrush(Color.FromArgb(153, 0, 0, 0));
        }
        

        /// <summary>
        /// Same hover colour as TextBlock_MouseMove, applied to a Border's child. The hard cast
        /// requires the child to be a TextBlock, otherwise an InvalidCastException is thrown.
        /// </summary>
        private void BorderGreen_MouseMove(object sender, MouseEventArgs e)
        {
            Border myBrd = (Border)sender;
            ((TextBlock)myBrd.Child).Foreground = new SolidColorBrush(Color.FromArgb(255, 29, 115, 214));
        }
        private void BorderGreen_MouseLeave(object sender, MouseEventArgs e)
        {
            Border myBrd = (Border)sender;
            ((TextBlock)myBrd.Child).Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }
        /// <summary>
        /// Restores the same 60 % black as Text_MouseLeaveBlack, for a bordered button on a light
        /// background.
        /// </summary>
        private void BorderGray_MouseLeave(object sender, MouseEventArgs e)
        {
            Border myBrd = (Border)sender;
            ((TextBlock)myBrd.Child).Foreground = new SolidColorBrush(Color.FromArgb(153, 0, 0, 0));
        }




        /// <summary>
        /// Cancel path: fades the application's main window out over 1 s and then exits with code
        /// 1. Nothing stops the constructor's storyboard chain or timer first, so a chain step can
        /// still fire during the fade.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Storyboard storyboard = new Storyboard();

            DoubleAnimation animationOpacity = new DoubleAnimation()
            {
                To = 0,
                Duration = TimeSpan.FromSeconds(1),
                EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
            };
            storyboard.Children.Add(animationOpacity);
            Storyboard.SetTarget(storyboard, Application.Current.MainWindow);
            Storyboard.SetTargetProperty(animationOpacity, new PropertyPath(UIElement.OpacityProperty));

            storyboard.Completed += delegate
            {
                App.Current.Shutdown(1);
            };
            storyboard.Begin();
        }



        /// <summary>
        /// Opening happens in two stages. Info is made visible and faded in over 0.6 s, then
        /// InfoContent is made visible and faded in over another 0.6 s, so the content never
        /// appears before its background.
        /// </summary>
        private void Info_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Info.Visibility = Visibility.Visible;
            Storyboard storyboard = new Storyboard();

            DoubleAnimation animationOpacity = new DoubleAnimation()
            {
                To = 1,
                Duration = TimeSpan.FromSeconds(0.6),
                EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
            };
            storyboard.Children.Add(animationOpacity);
            Storyboard.SetTarget(storyboard, Info);
            Storyboard.SetTargetProperty(animationOpacity, new PropertyPath(UIElement.OpacityProperty));

            // Visibility is switched on before the fade so that the animated element takes part in
            // layout and hit testing while it becomes opaque.
            storyboard.Completed += delegate
            {
                InfoContent.Visibility = Visibility.Visible;
                Storyboard storyboardContent = new Storyboard();
                DoubleAnimation animationOpacityContent = new DoubleAnimation()
                {
                    To = 1,
                    Duration = TimeSpan.FromSeconds(0.6),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyboardContent.Children.Add(animationOpacityContent);
                Storyboard.SetTarget(storyboardContent, InfoContent);
                Storyboard.SetTargetProperty(animationOpacityContent, new PropertyPath(UIElement.OpacityProperty));
                storyboardContent.Begin();
            };
            storyboard.Begin();
        }
        /// <summary>
        /// Closing reverses the open order. InfoContent fades out and is collapsed first, then Info
        /// fades out and is collapsed, about 1.2 s in total.
        /// </summary>
        private void InfoClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Storyboard storyboardContent = new Storyboard();

            DoubleAnimation animationOpacityContent = new DoubleAnimation()
            {
                To = 0,
                Duration = TimeSpan.FromSeconds(0.6),
                EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
            };
            storyboardContent.Children.Add(animationOpacityContent);
            Storyboard.SetTarget(storyboardContent, InfoContent);
            Storyboard.SetTargetProperty(animationOpacityContent, new PropertyPath(UIElement.OpacityProperty));

            // Collapsing after each fade means the transparent panels stop taking mouse input. The
            // next open re-shows them, and its animations start from whatever opacity the fades
            // left, here 0.
            storyboardContent.Completed += delegate
            {
                InfoContent.Visibility = Visibility.Collapsed;
                Storyboard storyboard = new Storyboard();
                DoubleAnimation animationOpacity = new DoubleAnimation()
                {
                    To = 0,
                    Duration = TimeSpan.FromSeconds(0.6),
                    EasingFunction = new CubicEase() { EasingMode = EasingMode.EaseOut }
                };
                storyboard.Children.Add(animationOpacity);
                Storyboard.SetTarget(storyboard, Info);
                Storyboard.SetTargetProperty(animationOpacity, new PropertyPath(UIElement.OpacityProperty));
                storyboard.Completed += delegate
                {
                    Info.Visibility = Visibility.Collapsed;
                };
                storyboard.Begin();
            };
            storyboardContent.Begin();
        }
    }
}
