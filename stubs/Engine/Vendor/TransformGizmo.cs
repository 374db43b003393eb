// Stand-in for RuntimeGizmos' TransformGizmo (the editor's move/rotate/scale handles): keeps its mode and targets, draws nothing; TransformType is src's own enum.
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
