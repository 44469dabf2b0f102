/*
 * Saves and loads a DaliChannelSetting array as a JSON file through JavaScriptSerializer.
 * dali_save_config turns the array into text with ConfigScriptSerialize and writes it over the
 * file. dali_read_config joins the file's lines and deserializes them back into the caller's
 * array, so a file written by one can be read by the other. Both report failures by returning
 * false.
 */
using FalconDemo.devRes;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;

namespace json
{
    internal static class CONFIG_FILE
    {
        /// <summary>
        /// Set to a new serializer on every read; the save path uses a local one instead.
        /// </summary>
        private static JavaScriptSerializer JSS;

        /// <summary>
        /// Writes the channel settings array as one JSON text in UTF-8, replacing any existing
        /// file; returns false if opening, serializing or writing throws.
        /// </summary>
        public static bool dali_save_config(string pPath,DaliChannelSetting[] pDaliConfig)
        {
            FileStream fs;
            try
            {
                fs = new FileStream(pPath, FileMode.Create);
            }
            catch
            {
                return false;
            }
            try
            {
                if (!File.Exists(pPath))
                {
                    File.Create(pPath);
                }
                 // Encoding.UTF8 writes a byte-order mark first; the StreamReader in
                 // dali_read_config detects and skips it.
                 StreamWriter wr = new StreamWriter(fs,Encoding.UTF8);
                string jsongStr = ConfigScriptSerialize(pDaliConfig);
            
                wr.Write(jsongStr);
                wr.Flush(); // 加上这一句才会写到文件中
                // Closing fs releases the file so that a later dali_read_config can open it.
                fs.Close();
                return true;
            }
            catch
            {
                fs.Close();
                return false;
            }
        }

        /// <summary>
        /// Leaves pDaliConfig untouched and returns false when the file is absent or opening, reading
        /// or parsing throws. The file is opened for reading only.
        /// </summary>
        public static bool dali_read_config(string pPath, ref DaliChannelSetting[] pDaliConfig)
        {
            if (!File.Exists(pPath))
            {
                return false;
            }
            FileStream fs;
            try
            {
                fs = new FileStream(pPath, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return false;
            }
            if (fs == null)
            {
                fs.Close();
                return false;
            }
            try
            {
                StreamReader re = new StreamReader(fs);
                string rawjson = "";
                // Lines are joined without their breaks, which JSON from ConfigScriptSerialize
                // tolerates because it escapes newlines inside strings.
                string line = re.ReadLine();
                while (line != null)
                {
                    rawjson += line;
                    line = re.ReadLine();
                }
                fs.Close();

                JSS = new JavaScriptSerializer();
                pDaliConfig = JSS.Deserialize<DaliChannelSetting[]>(rawjson);
                return true;
            }
            catch
            {
                fs.Close();
                return false;
            }
        }

        /// <summary>
        /// Produces the JSON text that dali_save_config writes and that the Deserialize call in
        /// dali_read_config turns back into the same array type.
        /// </summary>
        public static string ConfigScriptSerialize(DaliChannelSetting[] customer)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();
            return jss.Serialize(customer);
        }
    }
}
