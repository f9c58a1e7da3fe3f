namespace EspaProgWin.multiLanguage {

    /// <summary>
    /// A "message" or term capable to translate to different languages. At least two languages are supported - English 
    /// (language code: en-US) and the language from the language resources of the main program espa.exe. German is the defacto default language (de-DE). Whenever this language is changed
    /// in espa.exe, libs using MultuLanguageString's are also translated dynamically.
    /// </summary>
    public enum MultiLanguageString {
        none,
        titCallingNumber,          
        titCallingNumberOrGroup,
        titEmailAddress,          
        titNewReceiver,
        titEditReceiver,
        titReceiverTarget,
        infGroupNumberInParenthesis,        
        errInputXRequired,
        errNameAlreadyUsed,
    }
}
