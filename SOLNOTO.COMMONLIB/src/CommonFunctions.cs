/*
 * Static helpers turn an object into XML bytes, read a value from the application's appSettings,
 * and build a folder path under the running assembly's location. The three methods share no state
 * and can be called in any order. Each catches any exception and throws it again to the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Configuration;
using System.Reflection;

namespace SOLNOTO.COMMONLIB
{
    public static class CommonFunctions
    {

        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <param name="p_obj">The object to serialize.</param>
        public static byte[] Serialize(object p_obj)
        {
            MemoryStream o_memory_stream = new MemoryStream();

            try
            {
                // The returned array is always 2000 bytes long: Read copies at most that many
                // bytes of the XML, and any slots beyond the XML's length stay zero.
                byte[] by_bin_file = new byte[2000];
                XmlSerializer o_serializer = new XmlSerializer(p_obj.GetType());
                o_serializer.Serialize(o_memory_stream, p_obj);
                // Serializing leaves the position at the end of the stream, so it must go back to
                // the start before Read can copy the XML out.
                o_memory_stream.Seek(0, SeekOrigin.Begin);
                o_memory_stream.Read(by_bin_file, 0, by_bin_file.Length);
                o_memory_stream.Close();
                return by_bin_file;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //Clean up
                if (o_memory_stream != null) o_memory_stream.Close();
            }
        }

        /// <summary>
        /// Get configuration from web.config or app.config 
        /// </summary>
        /// <param name="p_configKey"></param>
        /// <returns></returns>
        public static string GetConfig(string p_configKey)
        {
            try
            {
                // The AppSettings indexer returns null for a key that is not configured, so
                // callers get null rather than an exception.
                return ConfigurationManager.AppSettings[p_configKey];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string GetBaseDirectory(string p_baseDir)
        {
            try
            {
                // CodeBase is a URI, and the next line drops its first six characters, the scheme
                // prefix left in front of the drive path.
                string sDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                //chew it down a bit
                sDir = sDir.Substring(6, sDir.Length - 6);
                int nPos = 0;
                // For example, "C:\App\bin\Debug" gives 6 here, so the path is cut to "C:\App".
                // With p_baseDir "Data" the method returns "C:\App\Data\".
                nPos = sDir.IndexOf("\\bin\\", 0);

                //if bin path exists shorten to it
                if (nPos > -1) sDir = sDir.Substring(0, nPos);

                //if last char is not the path delimiter (\) add one
                if (sDir.Substring(sDir.Length - 1, 1) != @"\") sDir += "\\";
                sDir += p_baseDir;
                // The result always ends with a backslash, so callers can append a file name
                // directly.
                if (sDir.Substring(sDir.Length - 1, 1) != @"\") sDir += "\\";
                return sDir;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
