/*
 * Flat SQLite row for a Shortcut, keyed by the shortcut's own Id.
 */
using System;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.Models.Projects;

namespace MidaTo.Shared.Models.DTO
{
    public class ShortcutDTO
    {
        /// <summary>
        /// json id internal
        /// </summary>
        [SQLite.PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        public string IconName { get; set; }

        public int Type { get; set; }

        public ShortcutDTO(Shortcut shortcut)
        {
            this.Id = shortcut.Id;
            this.Name = shortcut.Name;
            this.IconName = shortcut.IconName;
            // The Type enum is stored as its int value, so reading it back needs a cast to the
            // enum.
            this.Type = (int) shortcut.Type;
        }

        public ShortcutDTO()
        {
        }


    }
}
