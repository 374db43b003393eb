/*
 * Holds the auto-save settings (on/off, interval in seconds, loop) that are saved as JSON, along
 * with the timer that performs the saves. StartTimer refuses intervals below the configured
 * minimum, replaces any running timer and resets the countdown. Each timer firing runs
 * AttackTimer, which shows a mask and a tip and saves the current exhibition hall. OnUpdate counts
 * down once per second and publishes the remaining time through shutDownAction. Fields marked
 * JsonIgnore stay out of the JSON.
 */
using Newtonsoft.Json;
using System;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;

namespace _Test.SyraTro
{
    /// <summary>
    /// OptOut serializes every public field unless it is marked JsonIgnore.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class AutoSaveData : QCModelBase
    {
        public bool open;
        public int intervalTime;
        public bool isLoop;

        [JsonIgnore]
        private Timer autoTimer;

        [JsonIgnore]
        private int originIntervalTime; //保存的时间
        [JsonIgnore]
        private float localTimer; //自动保存倒数的时间

        [JsonIgnore]
        public Action<string> shutDownAction;

        public AutoSaveData()
        {
            open = false;
            isLoop = true;
            intervalTime = ExhibitionHallConst.AUTO_SAVE_INTERVAL_TIME;
        }

        public void StartTimer()
        {
            if (intervalTime < ExhibitionHallConst.AUTO_SAVE_INTERVAL_TIME)
            {
                PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "自动保存间隔最少为5分钟");
                return;
            }
            // Any running timer is cancelled before a new one is registered, so two timers never
            // overlap.
            autoTimer?.Cancel();
            autoTimer = Timer.Register(intervalTime,
                () => AttackTimer(),
                (value) => OnUpdate(value),
                true, true);
            originIntervalTime = intervalTime;
        }
        public void StopTimer()
        {
            autoTimer?.Cancel();
        }

        public void AttackTimer()
        {
            Debug.Log("自动保存");
            // Each save resets the countdown to the full interval.
            originIntervalTime = intervalTime;
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            PageManager.Instance.LoadPage(TipPage.PageName, "正在自动保存，请稍后");
            ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name, (siteName) =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                PageManager.Instance.LoadPage(TipPage.PageName, "自动保存完成");
            });
        }

        public void OnUpdate(float value)
        {
            localTimer += Time.deltaTime;

            // Once more than a second has built up, the remaining time is published and reduced by
            // one. For example, with a 300 s interval the messages show 300, then 299, and so on.
            if (localTimer > 1)
            {
                shutDownAction?.Invoke("距离下次自动保存还剩:" + Utils.Second_2_HMS(originIntervalTime));


                localTimer = 0;
                originIntervalTime--;
            }


        }
        public static AutoSaveData Deserialize(string json)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None
            };
            // TypeNameHandling.None means no type names in the JSON are used to choose what gets
            // created.
            return JsonConvert.DeserializeObject<AutoSaveData>(json, setting);
        }
    }
}
