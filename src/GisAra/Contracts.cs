using System.Collections.Generic;

namespace GisAra.Contracts
{
    /// <summary>
    /// A configured command: Name is its button caption in the panel, Text the command line it runs,
    /// where {FIELD} stands for that field of the row it runs on.
    /// </summary>
    public class GisAraCommand
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class GisAraCommandCollection : List<GisAraCommand>
    {
        /// <summary>The command with that Id, or null.</summary>
        public GisAraCommand GetCommandById(int id)
        {
            return Find(command => command.Id == id);
        }
    }
}
