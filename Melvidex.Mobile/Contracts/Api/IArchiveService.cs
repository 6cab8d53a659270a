/*
 * Declares deleting conversations and undoing those deletions, either one Guid at a time or as a
 * list, with each call answered by an ApiResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvidex.Mobile.Models;

namespace Melvidex.Mobile.Contracts.Api
{
	public interface IArchiveService
	{
		Task<ApiResult> DeleteConvo(Guid conversationId);
		Task<ApiResult> UndoDeleteConvo(Guid conversationId);

		Task<ApiResult> BulkDelete(List<Guid> conversationIds);
		Task<ApiResult> BulkUndoDelete(List<Guid> conversationIds);
	}
}
