/*
 * Static page settings with built-in defaults, plus types shaped for a bundle list response with
 * resultCode, message and data.bundle. ReadConfigCMS overrides three of the settings from the
 * config list held by APIRequest.
 */
using System.Collections.Generic;

namespace IxtaNix
{
    public class JalnenixMHBLClass
    {
        public static BundleMHBL bundleMHBL;

        #region FORM1
        /// <summary>
        /// When false, IxtaNixMHBLTotal skips the downloaded bundle and uses the backup prefab.
        /// </summary>
        public static bool CYROTO_USING_BUNDLE_MHBL_NORMAL = true;

        /// <summary>
        /// Together with the folder name, this forms the bundle path
        /// persistentDataPath/&lt;folder&gt;/version_&lt;version&gt; that IxtaNixMHBLTotal loads.
        /// </summary>
        public static string CYROTO_MHBL_NORMAL_VERSION = string.Empty;

        public static string CYROTO_MHBL_NORMAL_NAME_FOLDER = "MHBLNormal";

        /// <summary>
        /// Name of the GameObject asset loaded from that bundle.
        /// </summary>
        public static string CYROTO_MHBL_NORMAL_NAME = "IxtaNixMHBLNormal";
        #endregion

        #region FORM2 - VER1
        public static MHBL_FORM2_TYPE_USER form2TypeUser = MHBL_FORM2_TYPE_USER.NONE;

        public static string CYROTO_MHBL_FORM2_VER1_KID = "ON";
        #endregion

        #region FORM3 - VER1
        public static string CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID = "3-8";

        public static string CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT = "18-100";
        #endregion

        /// <summary>
        /// Handles three keys. A missing entry keeps the current value, an empty value restores the
        /// default, and any other value is stored upper-cased, so on becomes ON while 3-8 stays
        /// 3-8. Keys match exactly and case-sensitively, and the config list has to be loaded
        /// first.
        /// </summary>
        public static void ReadConfigCMS()
        {
            List<NodeConfig> _allNodes = APIRequest.instance.dataConfig.data.configs;

            NodeConfig nodeKid = _allNodes.Find(x => x.key.Equals("CYROTO_MHBL_FORM2_VER1_KID"));

            if (nodeKid != null)
            {
                if(string.IsNullOrEmpty(nodeKid.value))
                {
                    CYROTO_MHBL_FORM2_VER1_KID = "ON";
                }    
                else
                {
                    CYROTO_MHBL_FORM2_VER1_KID = nodeKid.value.ToUpper();
                }    
            }

            NodeConfig nodeYearKid = _allNodes.Find(x => x.key.Equals("CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID"));

            if (nodeYearKid != null)
            {
                if (string.IsNullOrEmpty(nodeYearKid.value))
                {
                    CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID = "3-8";
                }
                else
                {
                    CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID = nodeYearKid.value.ToUpper();
                }
            }

            NodeConfig nodeYearParent = _allNodes.Find(x => x.key.Equals("CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT"));

            if (nodeYearParent != null)
            {
                if (string.IsNullOrEmpty(nodeYearParent.value))
                {
                    CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT = "18-100";
                }
                else
                {
                    CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT = nodeYearParent.value.ToUpper();
                }
            }
        }
    }

    #region class

    /// <summary>
    /// One bundle entry: a string for each platform plus a version.
    /// </summary>
    public class Bundle
    {
        public string name { get; set; }
        public string android { get; set; }
        public string ios { get; set; }
        public string pc { get; set; }
        public string version { get; set; }
    }
    public class DataBundle
    {
        public List<Bundle> bundle { get; set; }
    }

    public class BundleMHBL
    {
        public int resultCode { get; set; }
        public string message { get; set; }
        public DataBundle data { get; set; }
    }
    #endregion
}
