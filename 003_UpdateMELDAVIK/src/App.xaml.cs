/*
 * Shows a splash image, then acts on each command-line argument in turn: one of six registration
 * switches opens a Loading window, and any other argument is taken as the path of a zip archive.
 * For an archive it empties the Backups\DATA folder next to the executable's folder, extracts the
 * archive there and sets StartupUri to View.xaml, whose view model reads the update configuration
 * from that folder. With no arguments the splash fades out over one second and About.xaml opens
 * instead.
 */
using System;
using System.Windows;


using System.IO;
using System.Reflection;
using Ionic.Zip;
using UpdateMELDAVIK;

namespace UpdateMELDAVIK
{
    public partial class App : Application
    {
        /// <summary>
        /// Kept as a field so the archive branch can show it again and both error paths can close
        /// it at once.
        /// </summary>
        public SplashScreen screen;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            screen = new SplashScreen("/Assets/SplashScreen.png");
            // Passing true lets the splash close by itself once the application has finished
            // loading.
            screen.Show(true);

            if (e.Args.Length > 0)
            {
                // Every argument is handled, so several arguments can open several windows or
                // extract several archives in turn; the _hide switches pass true and the switch
                // name to Loading and leave its hide property at its default.
                foreach(string s in e.Args)
                {
                    //Команда на регистрацию Операционной системы
                    if(s == "/regUGTW")
                        new Loading(false, "") { registration = "/regUGTW", hide = false }.Show();
                    else if(s == "/regUPKS")
                        new Loading(false, "") { registration = "/regUPKS", hide = false }.Show();
                    else if(s == "/regUPKV")
                        new Loading(false, "") { registration = "/regUPKV", hide = false }.Show();
                    else if(s == "/regUGTW_hide")
                        new Loading(true, "/regUGTW") { registration = "/regUGTW" }.Show();
                    else if(s == "/regUPKS_hide")
                        new Loading(true, "/regUPKS") { registration = "/regUPKS" }.Show();
                    else if(s == "/regUPKV_hide")
                        new Loading(true, "/regUPKV") { registration = "/regUPKV" }.Show();
                    else
                    {
                        // Перед распаковкой удаляем всё из папки DATA

                        try
                        {
                            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            // Steps up one folder from the executable's: for C:\App\Bin,
                            // LastIndexOf finds the slash before Bin, Remove keeps C:\App\ and the
                            // result is C:\App\Backups\DATA.
                            string pathToDataFolder = path.Remove(path.LastIndexOf("\\") + 1) + "Backups\\DATA";

                            DirectoryInfo x = Directory.CreateDirectory(pathToDataFolder);
                            // Files in all subfolders go first, then the emptied subfolders are
                            // removed, so extraction starts in an empty folder and no
                            // configuration from an earlier package remains.
                            foreach (FileInfo f in x.GetFiles("*.*", SearchOption.AllDirectories))
                            {
                                File.Delete(f.FullName);
                            }

                            DirectoryInfo[] dirs = new DirectoryInfo(pathToDataFolder).GetDirectories();
                            foreach (DirectoryInfo dir in dirs)
                                Directory.Delete(dir.FullName, true);

                            //Команда на Распаковку
                            screen.Show(true);
                            try
                            {
                                using (ZipFile zip = new ZipFile(s))
                                    zip.ExtractAll(pathToDataFolder);
                            }
                            catch (Exception ex)
                            {
                                screen.Close(new TimeSpan(0, 0, 0, 0, 0));
                                MessageBox.Show(ex.Message, "UpdateMELDAVIK : Распаковка обновления", MessageBoxButton.OK);
                                Application.Current.Shutdown();
                            }
                            // Setting StartupUri inside the Startup handler makes WPF open the
                            // update window after this handler returns.
                            Application.Current.StartupUri = new Uri("/UpdateMELDAVIK;component/View.xaml", UriKind.Relative);
                        }
                        catch (Exception ex)
                        {
                            screen.Close(new TimeSpan(0, 0, 0, 0, 0));
                            MessageBox.Show(ex.Message, "UpdateMELDAVIK : Инициализация", MessageBoxButton.OK, MessageBoxImage.Error);
                            Application.Current.Shutdown();
                        }
                    }
                }
            }
            else
            {
                screen.Close(new TimeSpan(0, 0, 0, 1, 0));
                Application.Current.StartupUri = new Uri("/UpdateMELDAVIK;component/About.xaml", UriKind.Relative);
            }
        }
    }
}
