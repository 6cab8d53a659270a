/*
 * Describes one tag with its category and category abbreviation, name, required flag and sort
 * order, and the users and teams linked to it.
 */
using System;
using System.Collections.Generic;
using WelneRa.Api.Contract.Enums;
using WelneRa.Api.Contract.Models.Teams;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class TagReadModelDto
    {
        /// <summary>
        /// Defaults to the name of RecordTypeDto.Tag, which marks the record kind, and can be
        /// overwritten.
        /// </summary>
        public string Type { get; set; } = RecordTypeDto.Tag.ToString();

        public Guid Id { get; set; }

        public string Category { get; set; }

        public string CategoryAbbreviation { get; set; }

        public string Name { get; set; }

        public bool Required { get; set; }

        public List<UserInfoReadModelDto> Users { get; set; }

        public List<TeamReadModelDto> Teams { get; set; }

        public short SortOrder { get; set; }
    }
}
