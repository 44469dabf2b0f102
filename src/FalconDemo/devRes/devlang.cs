/*
 * Keeps a language index chosen by culture name, 0 for "zh-CN" and 1 otherwise, and looks up text
 * by key from the application's resource culture.
 */
using System.Text;
using System.Resources;

using DcaApp = Knx.Sdk.Demos.DcaApp;

namespace FalconDemo.devRes
{
    static class devlang
    {
        static int mLanguageIndex = 1;

        // 设定语言
        public static void SetLang(string pLange)
        {
            if ("zh-CN" == pLange) mLanguageIndex = 0;
            else mLanguageIndex = 1;
        }
        // 多语言支持(资源文件)
        public static string GetLangDesc(string pLangDesc)
        {
            return DcaApp.ResourceCulture.GetString(pLangDesc);
        }
    }
}
