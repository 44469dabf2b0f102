/*
 * Sets the thread culture used for text lookups and reads localized strings from the embedded
 * Resource table. SetCurrentCulture must run first on the same thread, because GetString looks
 * each id up under whatever culture that thread then has.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Knx.Sdk.Demos.DcaApp.Properties;

namespace Knx.Sdk.Demos.DcaApp
{
    /// <summary>
    /// 多语言文件
    /// </summary>
    public class ResourceCulture
    {
        /// <summary>
        /// 设置当前语言
        /// </summary>
        public static void SetCurrentCulture(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // An empty or null name falls back to zh-CN, the same value as the DefaultLanguage
                // setting's default.
                name = "zh-CN";
            }

            // Only the prefix is tested: "en-GB" becomes en-US, and "fr-FR" reaches the final
            // branch, which also gives en-US.
            if (name.StartsWith("zh-"))
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            }
            else if (name.StartsWith("en-"))
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            }
            else if (name.StartsWith("de-"))
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            }
            else
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            }
        }
    
        /// <summary>
        /// 获取ID所对应的内容
        /// </summary>
        /// <returns>ResourceData</returns>
        public static string GetString(String id)
        {
            string ret = "";

            try
            {
                ResourceManager rm = new ResourceManager("Knx.Sdk.Demos.DcaApp.Resource", Assembly.GetExecutingAssembly());
                // The culture is passed explicitly, so CurrentCulture alone decides the lookup and
                // CurrentUICulture plays no part.
                CultureInfo c = Thread.CurrentThread.CurrentCulture;
                ret = rm.GetString(id, c);
            }
            catch (Exception)
            {
                // A failure during lookup returns a visible placeholder naming the id instead of
                // throwing to the caller.
                ret = "No id:" + id + ", please add.";
            }

            return ret;
        }
    }
}
