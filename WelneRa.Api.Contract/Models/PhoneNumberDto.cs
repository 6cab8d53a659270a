/*
 * Holds one phone number of a patient, linked by PatientId, with its number type.
 */
using System;
using WelneRa.Api.Contract.Enums;

namespace WelneRa.Api.Contract.Models
{
    [Serializable]
    public class PhoneNumberDto
    {
        public Guid Id { get; set; }

        public Guid PatientId { get; set; }
       
        public NumberTypeDto NumberType { get; set; }

        public string Number { get; set; }
    }
}
