/*
 * Reports the users added and the users removed, by ID, in one staff synchronization, with the
 * sync and initialization dates held as long numbers.
 */
using System;
using System.Collections.Generic;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class StaffSynchronizationModelDto
    {
        public IList<UserInfoReadModelDto> AddedUsers { get; set; } 

        public IList<Guid> RemovedUsers { get; set; }

        public long SyncDate { get; set; }

        public long InitializedDate { get; set; }
    }
}
