/*
 * Builds storage URLs for asset bundles, design JSON and thumbnails from asset names, laying each
 * path out as env, a kind folder, then subfolders taken from the name. Each public Get*Url method
 * joins the cloud base to a relative path from a private builder. The builder validates the name
 * through SELVELIANameHelper and throws FormatException if it is invalid. The public wrapper
 * catches any exception, logs it and returns null. The thumbnail methods validate and log on their
 * own instead of throwing.
 */
using System;
using UnityEngine;

namespace FENVALIX.SELVELIA.Utility
{
    public static class UrlHelper
    {
        public static string GetMaterialUrl(string materialName, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            try
            {
                // Any exception from the builder, including the FormatException for an invalid
                // name or the failure of ToUpper on a null name, is logged below and becomes a
                // null result.
                return cloudUrl + "/" + GetRelativeMaterialBundlePath(materialName, env);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        public static string GetSlotUrl(string slotName, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            try
            {
                return cloudUrl + "/" + GetRelativeSlotBundlePath(slotName, env);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        public static string GetPartUrl(string partName, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            try
            {
                return cloudUrl + "/" + GetRelativePartBundlePath(partName, env, Constants.PARTS);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        public static string GetModelUrl(string modelName, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            try
            {
                return cloudUrl + "/" + GetRelativePartBundlePath(modelName, env, Constants.MODEL);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        public static string GetSELVELIAUrl(string selveliaName, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            try
            {
                return cloudUrl + "/" + GetRelativeSELVELIAJsonPath(selveliaName, env);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            return null;
        }

        #region PRIVATE METHODS
        [Obsolete]
        private const string MATERIAL_URL_FORMAT = "/{0}/" + Constants.ASSETBUNDLE + "/{1}/{2}/{3}/{4}/{5}";

        [Obsolete]
        private const string SLOT_URL_FORMAT = "/{0}/" + Constants.ASSETBUNDLE + "/{1}/{2}/{3}/{4}";

        private static string GetRelativeMaterialBundlePath(string materialName, string env = "prod")
        {
            // Validation runs on the upper-cased name, so lower-case input is accepted; the type
            // and group folders are upper-cased and the file name is lower-cased.
            if (SELVELIANameHelper.IsValidMaterialName(materialName.ToUpper()))
            {
                string[] pathSplits = new string[] {
                    env,
                    Constants.ASSETBUNDLE,
                    Constants.ACTIVE_PLATFORM_NAME,
                    Constants.MATERIALS,
                    materialName.Substring(0, 1).ToUpper(),
                    materialName.Substring(1, 1).ToUpper(),
                    SELVELIAMaterialHelper.GetMaterial010Name(materialName).ToLower()
                };
                return string.Join("/", pathSplits);
            }
            throw new FormatException("Invalid material name:: " + materialName);
        }

        private static string GetRelativeSlotBundlePath(string slotName, string env = "prod")
        {
            if (SELVELIANameHelper.IsValidSlotName(slotName.ToUpper()))
            {
                string[] pathSplits = new string[] {
                    env,
                    Constants.ASSETBUNDLE,
                    Constants.ACTIVE_PLATFORM_NAME,
                    Constants.SLOTS,
                    slotName.Substring(0, 2).ToUpper(),
                    SELVELIANameHelper.GetSlotPrefabName(slotName.ToUpper()).ToLower()
                };
                // For "CG123456A" under "prod" this gives
                // prod/bund/android/slots/CG/ss_m2cg123456a; GetSlotPrefabName receives the same
                // upper-cased string that passed validation.
                return string.Join("/", pathSplits);
            }
            throw new FormatException("Invalid slot name:: " + slotName);
        }

        private static string GetRelativePartBundlePath(string partName, string env = "prod", string part = Constants.PARTS)
        {
            // The name must be a complete part name with nothing after its five digits; characters
            // 2–3, after the two-character prefix, give the category folder.
            if (SELVELIANameHelper.IsValidPartName(partName.ToUpper()))
            {
                string[] pathSplits = new string[] {
                    env,
                    Constants.ASSETBUNDLE,
                    Constants.ACTIVE_PLATFORM_NAME,
                    part,
                    partName.Substring(2, 2).ToUpper(),
                    partName.ToLower()
                };
                // part selects the kind folder, PARTS or MODEL, so a part and a model with the
                // same name sit in separate trees.
                return string.Join("/", pathSplits);
            }
            throw new FormatException("Invalid part name:: " + partName);
        }

        private static string GetRelativeSELVELIAJsonPath(string selveliaName, string env = "prod")
        {
            // Unlike the other builders, this check runs on the name as given, so it is
            // case-sensitive.
            if (SELVELIANameHelper.IsValidSELVELIAName(selveliaName))
            {
                // The file name comes from GetQJOID, which drops any ".selvelia" suffix, so the
                // name with or without it resolves to the same "<id>.selvelia.json" file.
                string[] pathSplits = new string[] {
                    env,
                    Constants.TEXT,
                    Constants.QJOS,
                    selveliaName.Substring(2, 2).ToUpper(),
                    SELVELIANameHelper.GetQJOID(selveliaName) + ".selvelia.json"
                };
                return string.Join("/", pathSplits);
            }
            throw new FormatException("Invalid selvelia name:: " + selveliaName);
        }
        #endregion PRIVATE METHODS

        #region THUMBNAIL URL
        public static string GetMaterialThumbnailPath(string materialName, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            // IsValidMaterialName returns false for null or empty input, so those cases end in the
            // logged FormatException without an exception escaping.
            if (SELVELIANameHelper.IsValidMaterialName(materialName))
            {
                string matType = materialName.Substring(0, 1);
                string matGroup = materialName.Substring(1, 1);
                return string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}.jpg", cloudUrl, env, Constants.THUMBNAIL, Constants.MATERIALS, matType, matGroup, materialName);
            }

            Debug.LogException(new FormatException("Invalid material name:: " + materialName));
            return null;
        }

        public static string GetSELVELIAItemThumbnailPath(string selveliaItemId, string env = "prod", string cloudUrl = Constants.CLOUR_URL)
        {
            // The variation check also passes bare forms such as "Option3"; for those,
            // GetCategoryCode and GetQJOID return null, which string.Format writes as empty
            // segments.
            if (SELVELIANameHelper.IsValidVariationName(selveliaItemId))
            {
                string catCode = SELVELIANameHelper.GetCategoryCode(selveliaItemId);
                string selveliaId = SELVELIANameHelper.GetQJOID(selveliaItemId);
                // For a full variation name, the category folder is the two-letter code found by
                // GetCategoryCode and the next folder is the design ID without its "_NN" suffix.
                return string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}.jpg", cloudUrl, env, Constants.THUMBNAIL, Constants.SELVELIA_ITEMS, catCode, selveliaId, selveliaItemId);
            }

            Debug.LogException(new FormatException("Invalid selvelia item name:: " + selveliaItemId));
            return null;
        }
        #endregion THUMBNAIL URL

        /// <summary>
        /// Holds the folder and host constants shared by every path builder; CLOUR_URL joins the
        /// bucket name and endpoint into the default base address, and ACTIVE_PLATFORM_NAME sets
        /// the platform folder used in every bundle path.
        /// </summary>
        public sealed class Constants
        {
            // cloud
            public const string CLOUD_BUCKET_NAME = "asset-bucket";

            public const string CLOUD_ENDPOINT = "storage.example";

            public const string CLOUR_URL = "https://" + CLOUD_BUCKET_NAME + "." + CLOUD_ENDPOINT;

            public const string ASSETBUNDLE = "bund";

            public const string THUMBNAIL = "timg";

            public const string TEXT = "txt";

            public const string ACTIVE_PLATFORM_NAME = ANDROID;

            public const string ANDROID = "android";

            public const string WINDOWS = "windows";

            public const string MAC = "mac";

            public const string IOS = "ios";

            public const string WEBGL = "webgl";

            public const string MATERIALS = "materials";
            public const string PARTS = "parts";
            public const string MODEL = "model";
            public const string SLOTS = "slots";
            public const string QJOS = "qjos";
            public const string SELVELIA_ITEMS = "selvelia-items";
            public const string MATERIAL_ITEMS = "material-items";
            public const string MATERIAL_TEMPLATES = "material-templates";
            public const string PHOTOSHOOT = "photoshoot";
        }
    }
}
