/*
 * Serializable language record with an id, name and code; ToString returns only Name, so lists
 * show the language name.
 */
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using System;
namespace MidaTo.Shared.Models.Profile
{
    [Serializable]
    public class Language
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
