/*
 * Maps between the setup-wizard API contracts and the app's models, with one Map overload per
 * source type so that the argument type picks the conversion. Each overload returns null for a
 * null source. Source collections that are null become empty lists. Nested items reuse the other
 * overloads, enum-like values go through RoleTypeResolver, TemplateTypeResolver and
 * UnitTypeResolver, and user teams go through DirectoryProfile.Map. The WizardData overload is the
 * only one that produces an API type, the save command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelneRa.Api.Contract.Commands;
using WelneRa.Api.Contract.Models;
using Newtonsoft.Json;
using Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers;
using Melvidex.Mobile.Models.Directory;
using Melvidex.Mobile.Models.Wizard;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.Profiles
{
   public static class WizardProfile
   {
      /// <summary>
      /// TemplateTypes is a deferred Select, not a list, so each enumeration runs
      /// TemplateTypeResolver over the source again. Umls is assigned directly and may be null.
      /// </summary>
      public static RoleItemReadModel Map( RoleItemReadModelDto source )
      {
         if ( source == null )
            return null;

         return new RoleItemReadModel
         {
            HasReadOnlyRolesUmls = source.HasReadOnlyRolesUmls,
            Id = source.Id,
            Name = source.Name,
            RoleType = RoleTypeResolver.Resolve(source.RoleType),
            RoleTypeName = source.RoleTypeName,
            TemplateTypes = source.TemplateTypes != null ? source.TemplateTypes.Select(a => TemplateTypeResolver.Resolve( a)) : new List<Models.PatientCensus.TemplateType>(),
            Umls = source.Umls,
            UserCount = source.UserCount
         };
      }
      public static TagCategoryReadModel Map( TagCategoryReadModelDto source )
      {
         if ( source == null )
            return null;

         return new TagCategoryReadModel
         {
            Abbreviation = source.Abbreviation,
            Name = source.Name,
            Required = source.Required,
            SortOrder = source.SortOrder
         };
      }
      public static TagReadModel Map( TagReadModelDto source )
      {
         if ( source == null )
            return null;

         return new TagReadModel
         {
            Category = source.Category,
            CategoryAbbreviation = source.CategoryAbbreviation,
            Id = source.Id,
            Name = source.Name,
            Required = source.Required
         };
      }
      public static TeamListItemReadModel Map( TeamListItemReadModelDto source )
      {
         if ( source == null )
            return null;

         return new TeamListItemReadModel
         {
            MemberCount = source.MemberCount,
            Name = source.Name,
            Tags = source.Tags == null ? new List<TeamTagReadModel>() : source.Tags.Select(a => Map(a)).ToList(),
            TeamId = source.TeamId,
            Units = source.Units == null ? new List<UnitReadModel>() : source.Units.Select(a => Map(a)).ToList(),
         };
      }
      public static TeamTagReadModel Map( WelneRa.Api.Contract.Models.Teams.TeamTagReadModelDto source )
      {
         if ( source == null )
            return null;

         return new TeamTagReadModel
         {
            TagCategory = source.TagCategory,
            TagCategoryAbbreviation = source.TagCategoryAbbreviation,
            TagId = source.TagId,
            TagName = source.TagName,
            TeamId = source.TeamId
         };
      }
      public static UnitReadModel Map( UnitReadModelDto source )
      {
         if ( source == null )
            return null;

         return new UnitReadModel
         {
            Campus = source.Campus,
            Facility = source.Facility,
            Floor = source.Floor,
            Locations = source.Locations == null ? new List<string>() : source.Locations.ToList(),
            System = source.System,
            UnitId = source.UnitId,
            UnitName = source.UnitName,
            UnitType = UnitTypeResolver.Resolve(source.UnitType),
         };
      }
      public static RoleReadModel Map( RoleReadModelDto source )
      {
         if ( source == null )
            return null;

         return new RoleReadModel
         {
            Name = source.Name,
            RoleId = source.RoleId,
            RoleType = RoleTypeResolver.Resolve(source.RoleType),
            Umls = source.Umls
         };
      }
      /// <summary>
      /// Moves a user's tag fields onto the general TagReadModel, renaming Tag* to the plain names.
      /// Required is set to true for every user tag.
      /// </summary>
      public static TagReadModel Map( UserTagReadModelDto source )
      {
         if ( source == null )
            return null;

         return new TagReadModel
         {
            Category = source.TagCategory,
            CategoryAbbreviation = source.TagCategoryAbbreviation,
            Id = source.TagId,
            Name = source.TagName,
            Required = true
         };
      }

      /// <summary>
      /// Builds the save command from the wizard's collected data; Roles, Tags and Teams become new
      /// lists of ids, and a null collection is sent as an empty list.
      /// </summary>
      public static SaveWizardCommandDto Map( WizardData source )
      {
         if ( source == null )
            return null;

         return new SaveWizardCommandDto
         {
            Email = source.Email,
            OfficePhone = source.OfficePhone,
            Pager = source.Pager,
            Phone = source.Phone,
            Roles = source.Roles == null ? new List<Guid>() : source.Roles.ToList(),
            Tags = source.Tags == null ? new List<Guid>() : source.Tags.ToList(),
            Teams = source.Teams == null ? new List<Guid>() : source.Teams.ToList()
         };
      }

      /// <summary>
      /// Roles go through the RoleReadModelDto overload and Tags through whichever TagReadModel
      /// overload matches their element type; Teams are handed to DirectoryProfile.Map.
      /// </summary>
      public static UserWizardInfoReadModel Map( UserWizardInfoReadModelDto source )
      {
         if ( source == null )
            return null;

         return new UserWizardInfoReadModel
         {
            Email = source.Email,
            Name = source.Name,
            OfficePhone = source.OfficePhone,
            Pager = source.Pager,
            Phone = source.Phone,
            Roles = source.Roles == null ? new List<RoleReadModel>() : source.Roles.Select(a => Map(a)).ToList(),
            Tags = source.Tags == null ? new List<TagReadModel>() : source.Tags.Select(a => Map(a)).ToList(),
            Teams = source.Teams == null ? new List<UserDirectoryTeamModel>() : source.Teams.Select(a => DirectoryProfile.Map(a)).ToList(),
            UserId = source.UserId
         };
      }
   }
}
