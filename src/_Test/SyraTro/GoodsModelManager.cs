/*
 * Tracks the model object loaded on each anchor point, keyed by anchor point id, together with its
 * model code and the id of the trigger that loaded it. Callers use
 * IsGoodsModelLoadedOnPointByTrigger to decide what to do at an anchor. They then record or update
 * entries with AddLoadedGoodsModel or SetSameModelOtherTriggerId and drop them with the destroy,
 * remove or clear methods, each of which also destroys the scene objects involved. A single lazily
 * created instance holds the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace _Test.SyraTro
{
    /// <summary>
    /// 加载白模管理器
    /// </summary>
    public sealed class GoodsModelManager
    {
        /// <summary>
        /// Result of comparing an anchor's recorded model code and trigger id with a requested
        /// pair.
        /// </summary>
        public enum GoodModelLoadCase
        {
            NO_MODEL,                           //锚点上没有加载模型
            SAME_MODEL_SAME_TRIGGER,            //锚点上有相同模型 相同triggerId  操作：直接显示出来  （操作触发器视图）
            SAME_MODEL_OTHER_TRIGGER,           //锚点上有相同模型 不同triggerId   操作：直接显示出来  （将trigger和模型信息同时修改）
            OTHER_MODEL_OTHER_TRIGGER,          //锚点上有不同模型 不同triggerId
        }
        private static GoodsModelManager instance;
        public static GoodsModelManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GoodsModelManager();
                }
                return instance;
            }
        }

        class GoodsModelInfo
        {
            public GameObject sceneObj;
            public string modelCode;
            public long triggerId;
        }

        Dictionary<long/*anchorPointId*/, GoodsModelInfo> loadedGoodsModelDict = new Dictionary<long, GoodsModelInfo>();

        public void AddLoadedGoodsModel(long _anchorPointId, string _modelCode, long _triggerId, GameObject _go)
        {
            // A second model on the same anchor is logged as an error, and the old object is
            // destroyed at once before the entry is replaced.
            if (loadedGoodsModelDict.ContainsKey(_anchorPointId))
            {
                Debug.LogError("there is model loaded on same anchor point!!!");
                DestroyGoodsModel(_anchorPointId);
            }
            loadedGoodsModelDict[_anchorPointId] = new GoodsModelInfo {  modelCode = _modelCode, sceneObj = _go,triggerId = _triggerId };
        }

        public void DestroyGoodsModel(long _anchorPointId)
        {
            if (loadedGoodsModelDict.ContainsKey(_anchorPointId))
            {
                // DestroyImmediate removes the object within this call, unlike the Destroy in
                // RemoveLoadedGoodsModel, which waits until the end of the frame.
                GameObject.DestroyImmediate(loadedGoodsModelDict[_anchorPointId].sceneObj);
                loadedGoodsModelDict.Remove(_anchorPointId);
            }
        }

        public void SetSameModelOtherTriggerId(long _anchorPointId, long _triggerId)
        {
            if(loadedGoodsModelDict.ContainsKey(_anchorPointId))
            {
                // Anchors with no entry are ignored, and no entry is created for them.
                loadedGoodsModelDict[_anchorPointId].triggerId = _triggerId;
            }
        }

        /// <summary>
        /// 锚点上指定模型与指定触发器是否关联
        /// </summary>
        /// <param name="_anchorPointId"></param>
        /// <param name="_modelCode"></param>
        /// <param name="_triggerId"></param>
        /// <returns></returns>
        public GoodModelLoadCase IsGoodsModelLoadedOnPointByTrigger(long _anchorPointId,string _modelCode,long _triggerId)
        {
            // Example: anchor 5 holds model "A" loaded by trigger 7. Asking for ("A", 7) gives
            // SAME_MODEL_SAME_TRIGGER, ("A", 8) gives SAME_MODEL_OTHER_TRIGGER, any other model
            // code gives OTHER_MODEL_OTHER_TRIGGER, and anchor 6 gives NO_MODEL.
            if(loadedGoodsModelDict.ContainsKey(_anchorPointId)) //锚点上已经加载内容
            {
                if (loadedGoodsModelDict[_anchorPointId].modelCode == _modelCode) //锚点上加载的内容是同一个
                {
                    if(loadedGoodsModelDict[_anchorPointId].triggerId == _triggerId) //是对应上的触发器
                    {
                        return GoodModelLoadCase.SAME_MODEL_SAME_TRIGGER;
                    }
                    return GoodModelLoadCase.SAME_MODEL_OTHER_TRIGGER; //锚点上的内容是同一个 但是已经被别的触发器触发加载了
                }
                else //锚点上加载的内容不是同一个
                {
                    // The trigger is not compared on this branch, so a different model with the
                    // same trigger id also returns this case.
                    return GoodModelLoadCase.OTHER_MODEL_OTHER_TRIGGER;
                }
            }
            return GoodModelLoadCase.NO_MODEL;
        }

        public GameObject GetLoadedGoodsModelObj(long anchorPointId)
        {
            if(loadedGoodsModelDict.ContainsKey(anchorPointId))
            {
                return loadedGoodsModelDict[anchorPointId].sceneObj;
            }
            // Anchors with no entry give null.
            return null;
        }

        public void RemoveLoadedGoodsModel(long anchorPointId)
        {
            if(loadedGoodsModelDict.ContainsKey(anchorPointId))
            {
                GameObject.Destroy(loadedGoodsModelDict[anchorPointId].sceneObj);
                loadedGoodsModelDict.Remove(anchorPointId);
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearData()
        {
            // Objects are destroyed inside the loop, but the dictionary is cleared only
            // afterwards, because changing it during the foreach would throw.
            foreach(var item in loadedGoodsModelDict)
            {
                GameObject.Destroy(item.Value.sceneObj);
            }
            loadedGoodsModelDict.Clear();
        }

    }

}
