/*
 * Chooses and applies the interface language at startup. LoadLanguage reads Param.xml from the
 * executable's folder to decide whether the language comes from the current culture, from a fixed
 * name, or from a registry value that LoadLangForHP turns from a numeric LCID into a culture name.
 * It then loads Language\<name>.xaml as a resource dictionary, falling back to en-US, and makes it
 * the only merged dictionary in the application resources. For "ar" it also switches the default
 * layout to right-to-left.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;
using System.Globalization;

namespace WiFiOTA
{
    public partial class App
    {

        public void LoadLanguage()
        {
            int i;
            string Language = "N/A";
            string LanguageMethod = "Auto";
            string RegKeyForLang = "N/A";
            ResourceDictionary MyResourceDictionary = null;

            // load language info from parameter file 
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // A missing or malformed Param.xml throws out of this method, since only the resource
            // loads below are guarded.
            xmlDoc.Load(Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase) + "\\Param.xml");

            // Only direct children of the root element are examined; other element names are
            // ignored.
            for (i = 0; i < xmlDoc.DocumentElement.ChildNodes.Count; i = i + 1)
            {
                XmlNodeList nodes = xmlDoc.DocumentElement.ChildNodes;
                if (nodes.Item(i).Name == "AutoDetectLanguage")
                {
                    if (nodes.Item(i).InnerText == "Yes")
                    {
                        LanguageMethod = "Auto";
                    }
                    else
                    {
                        LanguageMethod = "Manual";
                    }
                }
                else if (nodes.Item(i).Name == "Language")
                {
                    Language = nodes.Item(i).InnerText;
                }
                else if (nodes.Item(i).Name == "Reg-AppKey")
                {
                    // Elements are read in order and the last wins. An AutoDetectLanguage after
                    // Reg-AppKey switches back to Auto ("Yes") or to the Language element.
                    LanguageMethod = "ReadFromRegistry";
                    RegKeyForLang = nodes.Item(i).InnerText;
                }

            }

            // Check language choice and update the Language string
            if (LanguageMethod == "Auto")
            {
                // Yields a name such as "fr-FR", which must match a file under Language for the
                // load below to succeed.
                Language = CultureInfo.CurrentCulture.Name;
            }
            else if (LanguageMethod == "ReadFromRegistry")
            {
                Language = LoadLangForHP(RegKeyForLang);
            }

            // Load the language file for the user specified choice or system language 
            try
            {
                // Any load failure is swallowed, and a root that is not a ResourceDictionary also
                // gives null, so both cases reach the en-US fallback.
                MyResourceDictionary = Application.LoadComponent(new Uri("Language\\" + Language + ".xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {

            }
            // If the language file is not found, default to eng 
            if (MyResourceDictionary == null)
            { // File not found, revert to en-US
                try
                {
                    MyResourceDictionary = Application.LoadComponent(new Uri("Language\\en-US.xaml", UriKind.Relative)) as ResourceDictionary;
                }
                catch
                {

                }
            }
            if (MyResourceDictionary != null)
            {
                if (Resources.MergedDictionaries.Count > 0)
                {
                    // Clearing first means a repeated call replaces the previous language instead
                    // of stacking dictionaries.
                    Resources.MergedDictionaries.Clear();
                }
                Resources.MergedDictionaries.Add(MyResourceDictionary);
            }

            // this is for those language use a right to left layout
            if (Language == "ar") 
            {
                FrameworkElement.FlowDirectionProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(FlowDirection.RightToLeft));
            }

        }

        public string LoadLangForHP(string reg)
        {

            // Used when the registry key is absent; the lookup below maps it to en-US.
            string number = "1033";

            RegistryKey key = Registry.LocalMachine.OpenSubKey(reg);

            if(key != null)
                number = (string)key.GetValue("Language");
            key?.Close();
            
            if (number == "1034")
                number = "es-ES";
            else if (number == "1053")
                number = "sv";
            else
            {
                foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    // Example: "1036" matches the fr-FR culture and returns "fr-FR". If nothing
                    // matches, the digits are returned unchanged and LoadLanguage falls back to
                    // en-US; a non-numeric value makes Convert.ToUInt16 throw.
                    if (Convert.ToUInt16(number) == ci.LCID)
                    {
                        number = ci.Name;
                        break;
                    }
                }
            }

            return number;

        }


    }
}
