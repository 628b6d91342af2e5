/*
 * Contract that returns the welcome data as a list of strings.
 */
using System.Collections.Generic;

namespace DranoVio.Data.Interfaces
{
    public interface IWelcomeDataRepository
    {
        List<string> GetWelcomeData();
    }
}
