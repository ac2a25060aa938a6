/*
 * Contract for a text label whose text comes from a locale format key or is given directly, with
 * one to three positional parameters or a params array.
 */
namespace Valtanix.UI.Internal
{
    /// <summary>
    /// Description for a text label. 
    /// To be redesigned and deprecated, do NOT rely on this interface.
    /// </summary>
    public interface ILabel
    {
        void SetText(string localeFormatKey);
        void SetText(string localeFormatKey, params string[] parameters);
        void SetText(string localeFormatKey, string param1);
        void SetText(string localeFormatKey, string param1, string param2);
        void SetText(string localeFormatKey, string param1, string param2, string param3);
        /// <summary>
        /// Unlike SetText, these overloads take the literal text instead of a locale format key.
        /// </summary>
        void SetTextDirectly(string text);
        void SetTextDirectly(string text, params string[] parameters);
        void SetTextDirectly(string text, string param1);
        void SetTextDirectly(string text, string param1, string param2);
        void SetTextDirectly(string text, string param1, string param2, string param3);
        /// <summary>
        /// Sets a single parameter by its index; the SetParameters overloads below mirror the
        /// SetText parameter counts.
        /// </summary>
        void SetParameter(int index, string val);
        void SetParameters(params string[] newParameters);
        void SetParameters(string param1);
        void SetParameters(string param1, string param2);
        void SetParameters(string param1, string param2, string param3);
    }
}
