/*
 * Picks the UI language at startup and then opens the product selection window. The thread culture
 * is set to invariant first. When the registry item exists, the stored "language" value decides
 * which merged resource dictionary is moved to the end of the list. A TypeSelection window is
 * shown in either case, and any exception is written to the debug log instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.Threading;
using IXRALIN.ViewModel.Common;

namespace IXRALIN
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Invariant culture keeps number and date formatting on this thread the same whatever
            // the machine's regional settings are.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            try
            {
                // Without the registry item no dictionary is reordered, so the existing merge
                // order stays in effect.
                if (ReadWrite.IsRegeditItemExist())
                {
                    // Any value other than exactly "chinese" falls to the English branch.
                    switch (ReadWrite.Registry_get("language") == "chinese")
                    {
                        case true:
                            List<ResourceDictionary> zhDictionaries = new List<ResourceDictionary>();
                            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
                            {
                                zhDictionaries.Add(dictionary);
                            }
                            string zhSource = @"资源\zh-cn.xaml";
                            ResourceDictionary zhDictionary = zhDictionaries.FirstOrDefault(d => d.Source.OriginalString.Equals(zhSource));
                            // Removing and re-adding moves the dictionary to the end of
                            // MergedDictionaries, and WPF resolves duplicate keys from the last
                            // merged dictionary, so its strings take precedence.
                            Application.Current.Resources.MergedDictionaries.Remove(zhDictionary);
                            Application.Current.Resources.MergedDictionaries.Add(zhDictionary);
                            break;
                        case false:
                            List<ResourceDictionary> enDictionaries = new List<ResourceDictionary>();
                            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
                            {
                                enDictionaries.Add(dictionary);
                            }
                            string enSource = @"资源\en-us.xaml";
                            ResourceDictionary enDictionary = enDictionaries.FirstOrDefault(d => d.Source.OriginalString.Equals(enSource));
                            // This is the same reordering as the Chinese branch, which makes the
                            // English dictionary win lookups for shared keys.
                            Application.Current.Resources.MergedDictionaries.Remove(enDictionary);
                            Application.Current.Resources.MergedDictionaries.Add(enDictionary);
                            break;
                    }
                    TypeSelection typeSelection = new TypeSelection();
                    typeSelection.Show();
                }
                else
                {
                    TypeSelection typeSelection = new TypeSelection();
                    typeSelection.Show();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so if the error happens before Show, startup ends with
                // no window shown.
                ReadAndWritetxt.Instance.Debug(ex.ToString());
            }

        }
    }
}
