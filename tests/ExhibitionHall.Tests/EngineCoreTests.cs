using _Test.SyraTro;
using FENVALIX.CameraController;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ExhibitionHall.Tests
{
    /// <summary>The project's own code on the engine stand-in's rules: prefabs, clones, the frame loop, Unity's null, transform math.</summary>
    [Collection("engine")]
    public class EngineCoreTests
    {
        /// <summary>
        /// Compares by distance within 1e-3, since rotated and parented positions come out of float
        /// math and are rarely exactly equal.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) =>
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);

        [Fact]
        public void PageManagerLoadsAPageOnceShowsItFromItsCacheAndHidesItOnUnload()
        {
            EngineLoop.Reset();
            // Emptying the dictionary makes the next LoadPage build the page again instead of
            // finding one left by an earlier test.
            PageManager.Instance.PageDic.Clear();
            // The loaded page is expected to end up as a child of this object, as the next
            // assertions check.
            var canvas = new GameObject("Canvas_Mobile", typeof(RectTransform));

            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            var page = PageManager.Instance.GetPage<UIMaskPage>(UIMaskPage.PageName);
            Assert.Same(canvas.transform, page.transform.parent);
            Assert.True(page.gameObject.activeInHierarchy);
            // the prefab's rotateLight field points at the clone's own child, not at the prefab's
            Assert.Same(page.transform, page.rotateLight.transform.parent);

            // Update spins the light 50 degrees a second while the page is shown
            EngineLoop.Step();
            // Two frames at 50 degrees a second lower z by 2 * 50 * deltaTime. The Euler angle is
            // read back in 0..360, so the small negative turn shows as 360 minus it; a 0.02 s
            // frame, for example, gives 358.
            EngineLoop.Step();
            float z = page.rotateLight.transform.eulerAngles.z;
            Assert.Equal(360 - 2 * 50 * Time.deltaTime, z, 3);

            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            Assert.False(page.gameObject.activeSelf);
            // The page is inactive now, so this frame must leave the angle where it was.
            EngineLoop.Step();
            Assert.Equal(z, page.rotateLight.transform.eulerAngles.z, 3);

            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            Assert.True(page.gameObject.activeSelf);
            // Loading again reuses the cached page, so only one UIMaskPage exists, and the page is
            // moved to the last sibling so it draws above the canvas's other children.
            Assert.Single(Object.FindObjectsOfType<UIMaskPage>());
            Assert.Equal(canvas.transform.childCount - 1, page.transform.GetSiblingIndex());
        }

        [Fact]
        public void PoolManagerReusesItemsAndItsSingletonIsRemadeAfterDestroy()
        {
            EngineLoop.Reset();
            var pool = PoolManager.Instance;
            Assert.Same(pool, PoolManager.Instance);

            var item = pool.LoadItem<QJImageUnitItem>(QJImageUnitItem.PrefabName);
            Assert.Equal("QJImageUnitItem", item.name);
            item.Unload();
            Assert.False(item.gameObject.activeSelf);
            Assert.Same(pool.transform, item.transform.parent);
            // After Unload the item waits in the pool, so the count is 1. Loading the same prefab
            // again takes it back out and leaves 0.
            Assert.Equal(1, pool.ItemCount("QJImageUnitItem"));
            var again = pool.LoadItem<QJImageUnitItem>(QJImageUnitItem.PrefabName);
            Assert.Same(item, again);
            Assert.True(again.gameObject.activeInHierarchy);
            Assert.Equal(0, pool.ItemCount("QJImageUnitItem"));

            // Destroy takes effect at the end of the frame; then the old instance is == null
            Object.Destroy(pool.gameObject);
            // Destroy is deferred, so until the next frame Instance still hands back the old
            // object.
            Assert.Same(pool, PoolManager.Instance);
            EngineLoop.Step();
            Assert.True(pool == null);
            // The item was parented under the pool, so it is destroyed with it. Unity's overloaded
            // == then reports both as null.
            Assert.True(item == null);
            var fresh = PoolManager.Instance;
            Assert.NotSame(pool, fresh);
            Assert.Equal(0, fresh.TypePool());
        }

        [Fact]
        public void CameraRigMovesAndTurnsInItsParentsSpace()
        {
            EngineLoop.Reset();
            var parent = new GameObject("rigParent").transform;
            parent.position = new Vector3(10, 0, 0);
            parent.rotation = Quaternion.Euler(0, 90, 0);
            var rig = Object.Instantiate(Resources.Load<CameraRig>(typeof(CameraRig).Name), parent);
            Assert.Same(rig.transform, rig.camera.transform.parent);

            Vector3 reported = Vector3.zero;
            rig.onPositionChanged += p => reported = p;
            rig.MoveTo(new Vector3(0, 1.5f, 2));
            Near(new Vector3(0, 1.5f, 2), reported);
            // Under a 90-degree yaw the local z axis points along world +x, so local (0, 1.5, 2)
            // becomes (2, 1.5, 0). Adding the parent's (10, 0, 0) gives (12, 1.5, 0). The event
            // reports the local value.
            Near(new Vector3(12, 1.5f, 0), rig.transform.position);

            // pitch is read back in 0..360 and held to -80..80
            rig.RotateBy(new Vector3(-10, 30, 0));
            // A pitch of -10 reads back as 350.
            Near(new Vector3(350, 30, 0), rig.transform.localEulerAngles);
            rig.RotateBy(new Vector3(-75, 0, 0));
            // A further -75 would make -85, which is held at -80 and so reads back as 280.
            // Pitching up 80 degrees gives a forward vector whose y is sin 80°.
            Near(new Vector3(280, 30, 0), rig.transform.localEulerAngles);
            Assert.Equal(Mathf.Sin(80 * Mathf.Deg2Rad), rig.forwardDir.y, 3);

            var target = new Vector3(20, 4, -3);
            rig.LookAt(target);
            Near((target - rig.transform.position).normalized, rig.forwardDir);

            // a new camera is put under the rig at the rig's own place; the old one goes at frame end
            var oldCamera = rig.camera;
            var newCamera = new GameObject("cam").AddComponent<Camera>();
            rig.ReplaceCamera(newCamera);
            Assert.Same(rig.transform, newCamera.transform.parent);
            Near(rig.transform.position, newCamera.transform.position);
            Near(Vector3.zero, newCamera.transform.localPosition);
            // The old camera counts as null only after this frame ends.
            EngineLoop.Step();
            Assert.True(oldCamera == null);
        }

        [Fact]
        public void MoveAbilityDragsItsSlotOverTheFloorUnderTheMouse()
        {
            EngineLoop.Reset();
            // Mode is static, so Editor stays set for any later test in this collection.
            SlotManager.Mode = ExhibitionMode.Editor;
            // The MainCamera tag makes this the camera that Camera.main returns.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 10, 0);
            // From height 10 looking straight down, each screen point lies over the floor point
            // directly beneath it.
            cam.transform.rotation = Quaternion.Euler(90, 0, 0); // looking straight down
            // The box is centred on the origin and 0.1 thick, so its top face is at y = 0.05,
            // which is why the drag target below uses that height.
            new GameObject("FL_Floor").AddComponent<BoxCollider>().size = new Vector3(40, 0.1f, 40);
            var slot = new GameObject("FL_Slot").transform;
            var handle = new GameObject("Handle");
            handle.transform.SetParent(slot);
            handle.AddComponent<BoxCollider>();
            var move = handle.AddComponent<MoveAbility>();
            move.parent = slot;
            Vector3 reported = Vector3.zero;
            move.OnMoveAction = p => reported = p;

            // press on the handle, drag to the floor point (3, 0.05, 2): the slot keeps its grip offset over the floor
            Input.FeedMousePosition(cam.WorldToScreenPoint(handle.transform.position));
            Input.FeedMouseButton(0, true);
            // Each Step runs one frame with the mouse state fed so far: press on the handle, move
            // over the floor, then release.
            EngineLoop.Step();
            Input.FeedMousePosition(cam.WorldToScreenPoint(new Vector3(3, 0.05f, 2)));
            EngineLoop.Step();
            Input.FeedMouseButton(0, false);
            EngineLoop.Step();
            // x and z follow the floor point under the mouse, while y stays at the slot's start
            // height of 0 rather than the 0.05 of the floor's top.
            Near(new Vector3(3, 0, 2), slot.position);
            Near(new Vector3(3, 0, 2), reported);
        }

        [Fact]
        public void GetCodeTimerCountsDownOneNumberASecond()
        {
            EngineLoop.Reset();
            var timer = Object.Instantiate(Resources.Load<GetCodeTimer>("GetCodeTimer"));
            timer.waitTimeCount = 3;
            EngineLoop.Step(); // Start hooks the toggle
            timer.getCodeTog.isOn = true;
            // Switching the toggle on starts the count and locks the toggle until it ends.
            Assert.False(timer.getCodeTog.interactable);

            float start = Time.time;
            Assert.True(EngineLoop.RunUntil(() => timer.showTimerText.text == "2", 5));
            // The first number shown after the start is 2, about one second in.
            Assert.Equal(1f, Time.time - start, 1);
            Assert.True(EngineLoop.RunUntil(() => timer.getCodeTog.interactable, 5));
            // With waitTimeCount at 3, the toggle unlocks about three seconds after the start. Its
            // label then changes to the resend text and it is switched off again.
            Assert.Equal(3f, Time.time - start, 1);
            Assert.Equal("重新发送", timer.showTimerText.text);
            Assert.False(timer.getCodeTog.isOn);
        }
    }
}
