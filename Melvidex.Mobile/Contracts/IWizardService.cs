/*
 * Declares the setup wizard calls: the terms text, the user's wizard info, roles and tag
 * categories, tag and team searches by user text, and a final Save of WizardData. Required tag
 * searches are scoped by a category name, while optional tag searches are not.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;
using Melvidex.Mobile.Models.Wizard;

namespace Melvidex.Mobile.Contracts
{
	public interface IWizardService
	{
		Task<string> GetTermsAndConditions();
		
		Task<UserWizardInfoReadModel> GetUsersWizardInfo();

		Task<IEnumerable<RoleItemReadModel>> GetRoles();

		Task<IEnumerable<TagCategoryReadModel>> GetTagCategories();

		Task<IEnumerable<TagReadModel>> SearchRequiredTags(string userSearch, string tagCategoryName);

		Task<IEnumerable<TagReadModel>> SearchOptionalTags(string userSearch);

		Task<IEnumerable<TeamListItemReadModel>> SearchForTeam(string userSearch);

		Task<ApiResult> Save(WizardData data);
	}
}
