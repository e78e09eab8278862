/*
 * Keeps OnMarkSelected hooked to whichever bookmark the item currently holds, so selecting that
 * bookmark in the document reaches this item.
 */
using Bookmark = Microsoft.Office.Tools.Word.Bookmark;

namespace UtilLib
{
    public partial class ProofreadItem
    {
        private Bookmark _mark;

        /// <summary>
        /// The highlight bookmark; selecting it in the document selects this mark.
        /// </summary>
        public Bookmark mark
        {
            get
            {
                return _mark;
            }
            set
            {
                // The old bookmark is unhooked first, so it stops firing OnMarkSelected; assigning
                // null only detaches.
                if (_mark != null)
                {
                    _mark.Selected -= OnMarkSelected;
                }
                _mark = value;
                if (_mark != null)
                {
                    _mark.Selected += OnMarkSelected;
                }
            }
        }
    }
}
