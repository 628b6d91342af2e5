using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader
{
    /// <summary>
    /// Результат работы Rfa-считывателя.
    /// </summary>
    public class RfaReaderResult
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="state"></param>
        public RfaReaderResult(ReadStatus state)
        {
            // LibraryFamilies is never set here, so it stays null unless a subclass or reflection
            // assigns it.
            State = state;
        }

        /// <summary>
        /// Статус чтения данных.
        /// </summary>
        public ReadStatus State { get; private set; }

        /// <summary>
        /// Сведения о семействах (результат).
        /// </summary>
        public Families LibraryFamilies { get; private set; }
    }
}
