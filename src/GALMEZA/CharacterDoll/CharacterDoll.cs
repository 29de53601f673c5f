/*
 * Maps equipment slots and decoration kinds to the UI images that show them on a character doll.
 * CharacterDoll holds two inspector-filled lists of pairs: DollPart links an image to an equipment
 * reference, and DollDecoration links an image to a decoration value. Each lookup searches its
 * list for the requested key and returns the paired image.
 */
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Shop;


namespace GALMEZA.CharacterDoll
{
    public class CharacterDoll : MonoBehaviour
    {
        [SerializeField]
        private List<DollPart> _dollWearImages; // Rus: Список элементов внешнего вида
        [SerializeField]
        private List<DollDecoration> _dollDecorationImages; // Украшения, надеваемые в кольца и амулеты

        /// <summary>
        /// List.Find returns the first pair whose reference equals equip, so later pairs with the
        /// same key are ignored; when nothing matches, the method returns null rather than
        /// throwing.
        /// </summary>
        public UnityEngine.UI.Image GetWearImage(GameItems.EquipReference equip)
        {         
            var image = _dollWearImages.Find(x => { return x.WearReference == equip; });
            return (image != null)? image.WearImage : null;
        }

        /// <summary>
        /// Follows the same first-match rule and returns null when no decoration pair matches.
        /// </summary>
        public UnityEngine.UI.Image GetDecorationImage(DollDecorations dec)
        {
            var image = _dollDecorationImages.Find(x => { return x.DecorationReference == dec; });
            return (image != null) ? image.DecorationImage : null;
        }
    }


    /// <summary>
    /// A single image-to-equipment pair; both halves are serialized for the inspector and can also
    /// be set at run time.
    /// </summary>
    [System.Serializable]
    public class DollPart
    {
        [SerializeField]
        private UnityEngine.UI.Image _wearImage;
        [SerializeField]
        private GameItems.EquipReference _wearReference;

        public UnityEngine.UI.Image WearImage
        {
            get
            {
                return _wearImage;
            }

            set
            {
                _wearImage = value;
            }
        }

        public GameItems.EquipReference WearReference
        {
            get
            {
                return _wearReference;
            }

            set
            {
                _wearReference = value;
            }
        }
    }

    /// <summary>
    /// Decoration counterpart of DollPart, pairing an image with a DollDecorations value.
    /// </summary>
    [System.Serializable]
    public class DollDecoration
    {
        [SerializeField]
        private UnityEngine.UI.Image _decorImage;
        [SerializeField]
        private DollDecorations _decorReference;

        public UnityEngine.UI.Image DecorationImage
        {
            get
            {
                return _decorImage;
            }

            set
            {
                _decorImage = value;
            }
        }

        public DollDecorations DecorationReference
        {
            get
            {
                return _decorReference;
            }

            set
            {
                _decorReference = value;
            }
        }
    }
}
