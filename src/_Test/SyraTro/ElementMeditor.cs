/*
 * Static helpers that remove elements from images, MPanels and triggers, and build an image with
 * its triggers from an element. Deletions change local slot state and send matching updates
 * through the net APIs, and the removal of slots waits for the server's callback. Creation is a
 * chain of callbacks: create an image slot locally, query the image, build the site image model,
 * update the MPanel, add the site image on the server, then create its slot and triggers and send
 * one more update. Each step runs only inside the previous step's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public static class ElementMeditor
    {
        public static void DeleteElement(QJImageSlotController slot)
        {
            QJImageModel qjImgModel = slot.GetModel<QJImageModel>();
            var imgSlotCtrl = SlotManager.Instance.GetSlotController<ImageSlotController>(qjImgModel.parentId);
            // The owning MPanel is found by walking up from the slot's view; its element is set to
            // 0 and saved before the site image is removed.
            var mpanelSlotController = (slot.view.GetComponentInParent<MPanelView>().controller as MPanelSlotController);
            mpanelSlotController.SetElement(0);
            NetApiFactory.GetFactor<MPanelNetApi>().Update(mpanelSlotController.GetModel(), null);
            NetApiFactory.GetFactor<SiteImgNetApi>().Remove(qjImgModel.id, () =>
            {
                // The parent image slot is deleted only after the server confirms removal of the
                // site image.
                SlotManager.Instance.DeleteSlot(imgSlotCtrl.id);
            });
        }

        public static void DeleteElement(TriggerModel model)
        {
            if (model.parentType == AttachType.qjImg)
            {
                QJImageSlotController imgSlotCtrl = SlotManager.Instance.GetSlotController<QJImageSlotController>(model.parentId);
                var imgSlotModel = imgSlotCtrl.GetModel<QJImageModel>();
                // ByDefault images are removed completely. ByTriggerConnectMoreElement clears only
                // this trigger and then recomputes the image's create type. Any other create type
                // returns with nothing changed.
                switch (imgSlotModel.createType)
                {
                    case QJIMageCreateType.ByDefault:
                        {
                            DeleteElement(imgSlotCtrl);
                            return;
                        }
                    case QJIMageCreateType.ByTriggerConnectMoreElement:
                        {
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }
                model.SetElementId(0);
                model.UpdateInfo(string.Empty, string.Empty, ExhibitionHallTool.GetTriggerTypeIdByName("未选择"), string.Empty, string.Empty, string.Empty, 0);
                NetApiFactory.GetFactor<TriggerNetApi>().Update(GameManager.Instance.lan, model);
                ChangeQJImageCreateType(model);
            }
            else if (model.parentType == AttachType.wall || model.parentType == AttachType.floor
                || model.parentType == AttachType.textSlot)
            {
                // For wall, floor and text slot parents, the trigger is cleared locally only; no
                // update request is made here.
                model.SetElementId(0);
                model.UpdateInfo(string.Empty, string.Empty, ExhibitionHallTool.GetTriggerTypeIdByName("未选择"), string.Empty, string.Empty, string.Empty, 0);
            }

        }

        internal static void ChangeQJImageCreateType(TriggerModel triggerModel)
        {
            QJImageSlotController imgSlotController = SlotManager.Instance.GetSlotController<QJImageSlotController>(triggerModel.parentId);

            // If no trigger under the image still links an element (elementId not 0), the image
            // falls back to ByDefault. Otherwise it stays ByTriggerConnectMoreElement.
            if (SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(triggerModel.parentId).FindAll(slot => slot.GetModel<TriggerModel>().elementId != 0).Count == 0)
            {
                imgSlotController.SetCreateType(QJIMageCreateType.ByDefault);

            }
            else
            {
                imgSlotController.SetCreateType(QJIMageCreateType.ByTriggerConnectMoreElement);
            }
            NetApiFactory.GetFactor<SiteImgNetApi>().Update(GameManager.Instance.currentExhibitionHall.id, imgSlotController.model as QJImageModel, null);
            Debug.Log((imgSlotController.model as QJImageModel).createType);
        }

        public static SubPartView GetSubPartView()
        {
            return null;
        }

        /// <summary>
        /// 根据元素生成obj
        /// </summary>
        public static void GenerateObjeByElement(ElementBackVO elementBackVo, SubPartView view,
            AttachType createWithParent = AttachType.none)
        {
            // Without a BoxCollider on the view, nothing is created.
            var c = view.GetComponent<BoxCollider>();
            if (c == null)
            {
                return;
            }
            var pos = new Vector3(0, 0, 0.001f);
            var rot = Quaternion.identity;
            // Collider size times 1000 gives the slot size, for example 0.4x0.3 becomes 400x300,
            // and z is then forced to 1000.
            Vector3 size = c.size * 1000;
            size = size.SetZ(1000);  //给 mpanel 的z轴一个默认值

            //创建图片槽
            var mPanel = view.GetComponent<MPanelView>();
            var parentId = view.model.spaceId;
            var imgId = ExhibitionHallTool.NewId();
            // The image slot is created locally at once, before the image query; the site image is
            // attached to it in the callback.
            var imgSlotModel = new ImageSlotModel(imgId, parentId, pos, size, rot, AttachType.mpanel,
                mPanel.controller.id);
            imgSlotModel.elementId = elementBackVo.id;
            SlotManager.Instance.CreateSlotByModel(imgSlotModel);

            NetApiFactory.GetFactor<KwaImageApi>().Query(elementBackVo.imageId,
                (res) =>
                {
                    var imageBackVo = ImgBackVO.Deserialize(res.data);
                    imageBackVo.id = elementBackVo.imageId;
                    // The image type is set to "user" whatever the query returned.
                    imageBackVo.imgType = "user";
                    var imgSize = imgSlotModel.size;

                    var imgPos = new Vector3(0, 0, 0.0001f);
                    var curNum = SlotManager.Instance.GetNewSiteImgSortNum();
                    // The site image is sized by Utils.GetAdaptSize from the slot size and the
                    // image's own width and height, gets a new sort number, and is marked
                    // ByMpanel.
                    var qjImgModel = new QJImageModel(0, imgSlotModel.id, parentId, imgPos, Quaternion.identity,
                        Utils.GetAdaptSize(imgSize.x, imgSize.y, imageBackVo.width, imageBackVo.height), imageBackVo,
                        imgSlotModel.layer, curNum, QJIMageCreateType.ByMpanel);
                    qjImgModel.elementId = elementBackVo.id;
                    qjImgModel.SetName(elementBackVo.name);
                    qjImgModel.SetNote(elementBackVo.note);

                    (mPanel?.controller as MPanelSlotController).SetElement(elementBackVo.id);
                    NetApiFactory.GetFactor<MPanelNetApi>().Update(mPanel.controller.GetModel<MPanelModel>(), null);
                    NetApiFactory.GetFactor<SiteImgNetApi>().Add(GameManager.Instance.currentExhibitionHall.id, qjImgModel,
                        imgBackVo =>
                        {
                            // The site image slot is created only after the server's add succeeds,
                            // and the returned data is applied through UpdateData.
                            SlotManager.Instance.CreateSlotByModel(qjImgModel);
                            SlotManager.Instance.UpdateData(imgBackVo);

                            //根据元素生成触发点
                            Singleton<ExhibitionHallHelper>.Instance.CreateTriggerByElement(qjImgModel,
                                elementBackVo, () =>
                                {
                                    // Once trigger creation reports completion, the site image is
                                    // sent to the server again.
                                    NetApiFactory
                                        .GetFactor<SiteImgNetApi>()
                                        .Update(GameManager.Instance.currentExhibitionHall.id, qjImgModel);
                                }, createWithParent);
                        });
                }
            );
        }
    }
}
