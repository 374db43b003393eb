/*
 * Represents one row in the sync-load space list; clicking its remove button passes the row's
 * space id and the row itself to whoever set OnRequestRemove.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SyncLoadSpaceElement : MonoBehaviour
    {
        public Text spaceNameText;
        public Button removeBtn;

        /// <summary>
        /// Write-only; it only sets the label and keeps no copy of the name.
        /// </summary>
        public string SpaceName { set { spaceNameText.text = value; } }

        public long SpaceId { get; set; }


        public Action<long, SyncLoadSpaceElement> OnRequestRemove;
        private void Start()
        {
            removeBtn.onClick.AddListener(OnRemove);
        }


        private void OnRemove()
        {
            // Does nothing when no handler is set, as happens after the owning window clears it
            // before pooling the row.
            OnRequestRemove?.Invoke(SpaceId, this);
        }
    }
}
