/*
 * Contract for turning IniData into text under a settable IniParserConfiguration.
 */
using IniParser.Model.Configuration;

namespace IniParser.Model.Formatting
{
    public interface IIniDataFormatter
    {
        string IniDataToString(IniData iniData);

        IniParserConfiguration Configuration { get; set; }
    }
}
