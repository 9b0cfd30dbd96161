namespace Dravelin.SharedGui.Common.Translation
{
    /// <summary>
    /// Interface for object with translatable text (i.e. text that should bee shown to user in his/her local language)
    /// </summary>
    public interface ITranslatable
    {
        /// <summary>
        /// Translates all translatable text.
        /// </summary>
        void Translate();
    }
}
