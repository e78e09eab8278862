/*
 * Gives DocumentInfo a slot for its custom task pane.
 */
namespace AIProofread.Model
{
    public partial class DocumentInfo
    {
        public Microsoft.Office.Tools.CustomTaskPane TaskPane { get; set; }
    }
}
