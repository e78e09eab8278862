/*
 * Holds a DocumentInfo for each document the add-in knows of and tracks which one is active.
 * Lookups by index, id, unique id or interop Document search the list. The Document lookups
 * compare references, and a null document gives null or false. SetActiveDocument creates the
 * wrapper for a new document on first sight, adds it, and switches the active document. In WPS it
 * also deactivates the previous one so that its pane is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AIProofread.Model
{
    public class DocumentList
    {
        public List<DocumentInfo> documentList = new List<DocumentInfo>();
        public DocumentInfo ActiveDocument { get; set; }
        
        public int Count => documentList.Count;

        public void Add(DocumentInfo documentInfo)
        {
            documentList.Add(documentInfo);
        }

        public void Clear()
        {
            // Each document's pane is disposed before the list is emptied.
            documentList.ForEach(doc =>
            {
                doc.Dispose();
            });
            documentList.Clear();
        }

        public DocumentInfo Get(int index)
        {
            // Throws if the index is out of range.
            return documentList[index];
        }

        public DocumentInfo GetById(int id)
        {
            if (Count <= 0)
                return null;
            // Returns null if no document has the id; a duplicate id returns the first match.
            return documentList.FirstOrDefault(x => x.Id == id);
        }

        public DocumentInfo Get(string uniqueId)
        {
            if (Count <= 0)
                return null;
            return documentList.FirstOrDefault(x => x.UniqueId == uniqueId);
        }

        public DocumentInfo Get(Microsoft.Office.Interop.Word.Document doc)
        {
            if(Count <= 0 || doc == null)
            {
                return null;
            }
            return documentList.FirstOrDefault(x=>x.CurrentDocument == doc);
        }


        public DocumentInfo GetActive()
        {
            if (Count <= 0)
                return null;
            // Returns null when the list is empty, even if ActiveDocument still refers to a
            // document.
            return ActiveDocument;
        }

        public bool Contains(DocumentInfo documentInfo)
        {
            return Count > 0 && documentList.Contains(documentInfo);
        }

        public bool Contains(string uniqueId)
        {
            return Count > 0 && documentList.Any(x => x.UniqueId == uniqueId);
        }

        public bool Contains(Microsoft.Office.Interop.Word.Document originDocument)
        {
            return Count > 0 && originDocument != null && documentList.Any(x => x.CurrentDocument == originDocument);
        }

        public bool Remove(DocumentInfo documentInfo)
        {
            return documentList.Remove(documentInfo);
        }

        public bool Remove(Microsoft.Office.Interop.Word.Document originDocument)
        {
            if (Count > 0 && originDocument != null)
            {
                // Each matching wrapper is closed, so its marks are cleared and its pane is
                // disposed, before it leaves the list.
                documentList.RemoveAll(x =>
                {
                    if (x.CurrentDocument == originDocument)
                    {
                        x.Close();
                        return true;
                    }
                    return false;
                });
            }
            // Returns true whether or not anything was removed.
            return true;
        }

        public int IndexOf(DocumentInfo item)
        {
            return documentList.IndexOf(item);
        }

        public DocumentInfo SetActiveDocument(Microsoft.Office.Interop.Word.Document originDocument)
        {
            if (originDocument == null)
            {
                return null;
            }
            DocumentInfo doc = Get(originDocument);
            if (doc == null)
            {
                doc = new DocumentInfo(originDocument);
                Add(doc);
            }
            // Activating the document that is already active changes nothing and does not call
            // Active again.
            if(ActiveDocument == doc)
            {
                return doc;
            }
            if (Globals.ThisAddIn.IsWPS)
            {
                // Only WPS deactivates the previous document, which hides its pane when it was
                // visible.
                ActiveDocument?.Deactive();
            }
            ActiveDocument = doc;
            doc.Active();
            return doc;
        }

        internal void HideAllPane()
        {
            documentList.ForEach(d =>
            {
                d.HidePane();
            });
        }
    }
}
