/*
 * Converts objects to and from XML strings and files with XmlSerializer, for ApplicationConfig's
 * settings files. ToXml writes indented XML with no declaration and no namespace prefixes, and
 * FromXmlFile reads a whole file and passes its text to FromXml.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using SOSClickForOffice.Common.ErrorLogger;

namespace SOSClickForOffice.Common.Helper
{
    public static class XmlHelper
    {
        /// <summary>
        /// A static setting, so it applies to every later ToXml call.
        /// </summary>
        public static bool NewLineOnAttributes { get; set; }
        public static string ToXml(object obj, XmlSerializerNamespaces ns)
        {
            // Uses the runtime type, so a derived object serializes its own members; a null obj
            // throws here.
            Type t = obj.GetType();
            var serializer = new XmlSerializer(t);

            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = NewLineOnAttributes;
            settings.OmitXmlDeclaration = true;

            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb, settings))
            {
                serializer.Serialize(writer, obj, ns);
            }

            return sb.ToString();
        }
        public static string ToXml(object obj)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // The empty prefix and namespace pair keeps the xmlns:xsi and xmlns:xsd attributes off
            // the root element.
            ns.Add("", "");
            return ToXml(obj, ns);
        }
        public static T FromXml<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stringReader = new StringReader(xml))
            {
                // A root element that does not match T throws InvalidOperationException.
                return (T)serializer.Deserialize(stringReader);
            }
        }
        public static T FromXmlFile<T>(string filePath)
        {
            // Created outside the try, so a missing file throws to the caller without being logged
            // or shown here.
            StreamReader sr = new StreamReader(filePath);
            try
            {
                return XmlHelper.FromXml<T>(sr.ReadToEnd());
            }
            catch (Exception ex)
            {
                ErrorLog.LogError(ex);
                MessageBox.Show(ex.Message);
                // The caller still receives the exception after it has been logged and shown.
                throw;
            }
            finally
            {
                sr.Close();
            }
        }
    }
}
