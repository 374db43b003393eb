// Stand-in for RuntimeGizmos' TransformGizmo (the move/rotate/scale handles of the editor): keeps its mode and targets;
// no handles are drawn. TransformType is the project's own enum (src/RuntimeGizmos), held here as an Enum.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RuntimeGizmos
{
    public class TransformGizmo : MonoBehaviour
    {
        static TransformGizmo instance;

        /// <summary>The scene's gizmo, made on first use.</summary>
        public static TransformGizmo Instance => instance != null ? instance : (instance = new GameObject("TransformGizmo").AddComponent<TransformGizmo>());

        /// <summary>A RuntimeGizmos.TransformType.</summary>
        public Enum transformType;

        readonly List<Transform> targets = new List<Transform>();

        public void AddTarget(Transform target, bool addCommand = true)
        {
            if (target != null && !targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void ClearTargets(bool addCommand = true)
        {
            targets.Clear();
        }
    }
}
