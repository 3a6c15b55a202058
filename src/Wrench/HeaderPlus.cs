/*
 * Delegates and small types for Wrench text markup: log, variable change, lookup and group-resolve
 * callbacks, modifier and language change notices, gender and whitespace modes, and interfaces for
 * text and variable elements.
 */
using UnityEngine;

namespace Wrench{
    // Delegates
    public delegate void OnLogEvent                                                     ( string text );
    public delegate void OnVariableChange                                               ( string code );
    public delegate void TextModifierChange                                             ();
    public delegate void LanguageChange                                                 ( string code );
    public delegate string OnVariableFind                                               ( string code );
    /// <summary>
    /// Gets the split pieces and the full text and returns a string.
    /// </summary>
    public delegate string GroupResolve                                                 ( string[] pieces, string fullText );

    /// <summary>
    /// Distinct from GoogleMobileAds.Api.Gender, so code using both namespaces must qualify the
    /// name.
    /// </summary>
    public enum Gender{ Boy, Girl, Either };
    public enum WhitespaceMode{ Preserve, Normal }

    // For MarkupLanguage Text Elements
    public interface MLTextElement
    {
        /// <summary>
        /// lastOne tells the element whether this word is the final one.
        /// </summary>
        void DoneWord( bool lastOne );
        void AddCharacter( char character );
    }

    // For Variables
    public interface MLVariableElement
    {
        string GetArgument(int id);
        /// <summary>
        /// innerElement is passed through by callers; its meaning rests with the implementer.
        /// </summary>
        void LoadNow(bool innerElement);
        void SetVariableName(string name);
        void SetArguments(string[] arguments);
    }
}
