using System.Collections.Generic;
using System.Linq;
using CariVu.Model.Media;

namespace CariVu.Model
{
    /// <summary>
    /// A patient as the practice software gives it. Two details are equal when their external ids
    /// are, so a new PatientDetails() stands for "no patient"; == stays reference equality.
    /// </summary>
    public class PatientDetails
    {
        public PatientDetails()
        {
        }

        public PatientDetails(string externalId)
        {
            ExternalId = externalId;
        }

        public string ExternalId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }

        /// <summary>
        /// yyyyMMdd, as the practice software stores it.
        /// </summary>
        public string DateOfBirth { get; set; }

        public Gender Gender { get; set; }
        public string SocialSecurityNumber { get; set; }
        public ProviderDetails DefaultProvider { get; set; }
        public ProviderDetails DefaultReferrer { get; set; }
        public string ComparisonImageId { get; set; }
        public IEnumerable<IMedia> Images { get; set; } = Enumerable.Empty<IMedia>();

        public override bool Equals(object obj)
        {
            return obj is PatientDetails other && ExternalId == other.ExternalId;
        }

        public override int GetHashCode()
        {
            return ExternalId?.GetHashCode() ?? 0;
        }
    }

    /// <summary>
    /// A provider or referrer of a patient.
    /// </summary>
    public class ProviderDetails
    {
        public string ExternalID { get; set; }
        public string Initials { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
