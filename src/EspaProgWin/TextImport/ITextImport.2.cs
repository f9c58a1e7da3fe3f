using System;
using System.Collections.Generic;
using EspaProgWin.DataClasses;

namespace EspaProgWin.TextImport {

    /// <summary>
    /// A text import operation can be configured using this options. (Interpret &lt;enter&gt; as empty text element 
    /// or ignore empty text element. This is a bit mask. Multiple options can be selected at the same time.
    /// Do NOT relocate, because text import implementations exist in different assemblies!
    /// </summary>
    [Flags]
    public enum ImportOptions {
        None = 0,
        NoEmptyTextElements = 0x01
    }

    /// <summary>
    /// Each protocol library may support different file import operations. If an import operation is supported,
    /// the implementation of the IProtocolSelector should create an object of this interface type for each supported import
    /// method.
    /// </summary>
    public interface ITextImport {
        /// <summary>
        /// Get a text, defining the importable file type. The text is used to explain the user, which file type should be selected.
        /// </summary>
        string ImportFileDescriptionText { get; }
        /// <summary>
        /// Get the file extension of the file type being part of the import description text.
        /// </summary>
        string ImportFileExtension { get; }
        /// <summary>
        /// Additional hint displayed during opening a file.
        /// </summary>
        string ImportHint {
            get;
        }
        List<ElementText> ImportTextElements(string _filename, ImportOptions _options);
        void Abort();

        event System.EventHandler<ElementTextImportedEventArgs> ElementTextImported;
    }
}
