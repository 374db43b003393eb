/*
 * Stores an exhibition hall's layout: meta, slots, paths and points, light intensity and settings.
 * Serialize writes it as indented JSON, adding "$type" wherever a runtime type differs from the
 * declared one. Deserialize first walks the whole JSON tree and vets every "$type" value. Each
 * value is split into a type name and an assembly name and bound with Newtonsoft's default binder.
 * A type is accepted only if it is a primitive or string, or comes from a listed assembly and all
 * its generic arguments pass the same test; arrays are judged by their element type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using FENVALIX.Common;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Root object serialized whole; each Store method replaces one member outright rather than
    /// merging into it.
    /// </summary>
    public class ExhibitionHallData
    {
        public ExhibitionHallMeta meta;
        public SlotData slotData;
        public PathData pathData;
        public float lightIntensity;
        public SettingData settingData;

        /// <summary>
        /// Needs slotData and its list to be set; returns a new list holding only slots whose
        /// spaceId matches.
        /// </summary>
        public List<ASlotModelBase> GetSlots(long spaceId)
        {
            return GetSlots().FindAll(model => model.spaceId == spaceId);
        }

        public List<ASlotModelBase> GetSlots()
        {
            // Returns the stored list itself, so a caller's edits appear in the next Serialize.
            return slotData?.slotList;
        }

        public List<ASlotModelBase> GetSpaceModels()
        {
            // Null when slotData is unset; otherwise slotList must be set.
            return slotData?.slotList.FindAll(slot => slot is SpaceSlotModel);
        }

        public void StoreSlots(List<ASlotModelBase> list)
        {
            // Requires slotData to exist; the file manager's NewData creates it.
            slotData.StoreSlotModel(list);
        }

        public void StoreLightIntensity(float _lightIntensity)
        {
            lightIntensity = _lightIntensity;
        }

        public void StorePointAndPathData(List<ABasePathModel> paths, List<ABasePointModel> points, long zeroXWPointId)
        {
            pathData.StorePointAndPathData(paths, points, zeroXWPointId);
        }

        public void StoreSettingData(SettingData settingData)
        {
            this.settingData = settingData;
        }

        public string Serialize()
        {
            // Auto lets abstract-typed lists such as the ASlotModelBase list round-trip their
            // concrete subclasses.
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            };
            return JsonConvert.SerializeObject(this, Formatting.Indented, jsonSerializerSettings);
        }

        public static ExhibitionHallData Deserialize(string json)
        {
            // Blank input skips the check and goes straight to the deserializer.
            if (!string.IsNullOrWhiteSpace(json))
            {
                // Malformed JSON throws here during parsing, before any object is built.
                CheckTypeNames(JToken.Parse(json));
            }

            var jsonSerializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto
            };
            return JsonConvert.DeserializeObject<ExhibitionHallData>(json, jsonSerializerSettings);
        }

        private static readonly HashSet<Assembly> KnownAssemblies = new HashSet<Assembly>
        {
            typeof(ExhibitionHallData).Assembly,
            typeof(ASlotModelBase).Assembly,
            typeof(ABasePathModel).Assembly,
            typeof(ABasePointModel).Assembly
        };

        private static readonly DefaultSerializationBinder TypeBinder = new DefaultSerializationBinder();

        /// <summary>
        /// Recurses depth-first through objects and arrays. A "$type" that is not a string, or
        /// names a type that is not allowed, throws JsonSerializationException and stops the whole
        /// load.
        /// </summary>
        private static void CheckTypeNames(JToken token)
        {
            if (token is JObject obj)
            {
                foreach (JProperty property in obj.Properties())
                {
                    if (property.Name == "$type" &&
                        !(property.Value.Type == JTokenType.String && IsKnownTypeName((string)property.Value)))
                    {
                        throw new JsonSerializationException("Type not allowed: " + property.Value);
                    }

                    CheckTypeNames(property.Value);
                }
            }
            else if (token is JArray array)
            {
                foreach (JToken item in array)
                {
                    CheckTypeNames(item);
                }
            }
        }

        private static bool IsKnownTypeName(string fullName)
        {
            // Looks for the first comma outside square brackets, skipping commas inside generic
            // arguments. Example: "List`1[[Ns.A, B]], C" splits at the comma after "]]", giving
            // type "List`1[[Ns.A, B]]" and assembly "C".
            int depth = 0;
            int split = -1;
            for (int i = 0; i < fullName.Length; i++)
            {
                char c = fullName[i];
                if (c == '[') depth++;
                else if (c == ']') depth--;
                else if (c == ',' && depth == 0)
                {
                    split = i;
                    break;
                }
            }

            string typeName = split < 0 ? fullName.Trim() : fullName.Substring(0, split).Trim();
            // Without such a comma the assembly stays null and the binder resolves the type name
            // alone.
            string assemblyName = split < 0 ? null : fullName.Substring(split + 1).Trim();
            try
            {
                return IsKnownType(TypeBinder.BindToType(assemblyName, typeName));
            }
            catch (JsonSerializationException)
            {
                return false;
            }
        }

        private static bool IsKnownType(Type type)
        {
            // int[][] reduces to int here.
            while (type.IsArray)
            {
                type = type.GetElementType();
            }

            if (type.IsPrimitive || type == typeof(string))
            {
                return true;
            }

            // A generic type's own definition must come from a known assembly before its arguments
            // are checked.
            if (!KnownAssemblies.Contains(type.Assembly))
            {
                return false;
            }

            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsKnownType(argument))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// 点位数据
    /// </summary>
    public class SlotData
    {
        public List<ASlotModelBase> slotList;

        public void StoreSlotModel(List<ASlotModelBase> list)
        {
            slotList = list;
        }
    }

    public class MPanelData
    {
        public List<MPanelModel> mPanelModelList;

        public void StoreMPanelInfo(List<MPanelModel> list)
        {
            mPanelModelList = list;
        }
    }


    public class PathData
    {
        public long zeroXWPointNetId; //0相等点网络ID
        public List<ABasePathModel> pathList;
        public List<ABasePointModel> pointList;


        /// <summary>
        /// Keeps the given lists by reference, not as copies.
        /// </summary>
        public void StorePointAndPathData(List<ABasePathModel> paths, List<ABasePointModel> points,
            long zeroXWPointId)
        {
            zeroXWPointNetId = zeroXWPointId;
            pathList = paths;
            pointList = points;
        }
    }

    public class SettingData
    {
        public bool deviceDirection; //方向反转
        public float cameraMoveSpeed; //移动速度
    }


    public class ExhibitionHallMeta
    {
        public long id;
        /// <summary>
        /// New instances start at "1.0"; deserialization replaces it only when the JSON carries a
        /// version.
        /// </summary>
        public string version = "1.0"; //地图版本
    }
}
