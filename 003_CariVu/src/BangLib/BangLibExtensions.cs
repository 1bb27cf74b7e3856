/*
 * Converts raw patient-record values into model types and display strings. The date helpers share
 * one parser that returns DateTime.MinValue for blank or unmatched input, and
 * FormatDateStringAsShortDate turns that value into null. GetPatientDetailsSummary starts from
 * GetPatientFullName, then appends the birth date and the ID or provider part.
 */
using System;
using System.Globalization;
using System.Text;

using CariVu.Model;

namespace CariVu.BangLib
{
    public static class BangLibExtensions
    {
        /// <summary>
        /// An input must match one of these patterns exactly to parse.
        /// </summary>
        public static readonly string[] DateFormats = new string[] { "yyyyMMdd", "MM/dd/yyyy", "yyyy/MM/dd", "dd.MM.yyyy" };
        public static readonly string[] DateTimeFormats = new string[] { "yyyyMMddHHmmss" };

        /// <summary>
        /// The receiver value is ignored. Any unmapped XdbGender yields default(Gender), the enum's
        /// zero value.
        /// </summary>
        public static Gender FromXdb(this Gender gender, XdbGender bangLibGender)
        {
            switch (bangLibGender)
            {
                case XdbGender.GENDER_MALE:
                    return Gender.Male;
                case XdbGender.GENDER_FEMALE:
                    return Gender.Female;
            }

            return default;
        }

        static DateTime StringToDate(string dateString, string[] formats, IFormatProvider provider = null)
        {
            if (string.IsNullOrWhiteSpace(dateString))
            {
                return DateTime.MinValue;
            }

            DateTime date;

            // The parse result is ignored on purpose: when no format matches, the out value is
            // left as DateTime.MinValue, so a failed parse and a blank input look the same to
            // callers. A null provider means the current culture is used; the invariant culture
            // keeps the separators in the formats literal.
            DateTime.TryParseExact(dateString, formats, provider, DateTimeStyles.None, out date);
            return date;
        }

        /// <summary>
        /// No provider is passed, so parsing uses the current culture.
        /// </summary>
        public static DateTime DateTimeFromString(string dateString)
        {
            return StringToDate(dateString, DateTimeFormats);
        }

        public static DateTime DateFromString(string dateString, IFormatProvider provider = null)
        {
            return StringToDate(dateString, DateFormats, provider);
        }

        public static string FormatDateStringAsShortDate(this string dateString)
        {
            // No provider here, so a "/" in a format must match the current culture's date
            // separator.
            var date = DateFromString(dateString);
            // The MinValue check makes blank and unparseable input both give null rather than a
            // formatted minimum date.
            return date != DateTime.MinValue ? date.ToShortDateString() : null;
        }

        public static Name ConvertDicomNameStringToName(string dicomName)
        {
            if (dicomName == null)
            {
                return null;
            }

            var name = new Name();
            // Components are caret-separated in family^given^middle^prefix^suffix order. For
            // example, "A^B" gives Last "A", First "B" and empty others. Components after the
            // fifth are dropped, and "" gives an empty Last.
            var nameArray = dicomName.Split('^');
            name.Last = nameArray.Length > 0 ? nameArray[0].Trim() : string.Empty;
            name.First = nameArray.Length > 1 ? nameArray[1].Trim() : string.Empty;
            name.Middle = nameArray.Length > 2 ? nameArray[2].Trim() : string.Empty;
            name.Prefix = nameArray.Length > 3 ? nameArray[3].Trim() : string.Empty;
            name.Suffix = nameArray.Length > 4 ? nameArray[4].Trim() : string.Empty;
            return name;
        }

        public static string GetPatientDetailsSummary(this PatientDetails patient)
        {
            if (patient == null)
            {
                return null;
            }

            // Produces text such as "Last, First *shortdate (ExternalId/Initials)".
            var sb = new StringBuilder(GetPatientFullName(patient));
            if (patient.DateOfBirth != null)
            {
                // An unparseable birth date formats as null, which AppendFormat writes as empty,
                // leaving a bare " *".
                sb.AppendFormat(" *{0}", FormatDateStringAsShortDate(patient.DateOfBirth));
            }

            if (patient.DefaultProvider != null)
            {
                var doctor = patient.DefaultProvider;
                // Initials take precedence. Otherwise the provider's ID and name are shown, with
                // ExternalId printed even when empty.
                if (!string.IsNullOrWhiteSpace(doctor.Initials))
                {
                    sb.AppendFormat(" ({0}/{1})", patient.ExternalId, doctor.Initials);
                }
                else
                {
                    sb.AppendFormat(" ({0}/{1} - {2}, {3})", patient.ExternalId, doctor.ExternalID, doctor.LastName, doctor.FirstName);
                }
            }
            else if (!string.IsNullOrEmpty(patient.ExternalId))
            {
                sb.AppendFormat(" ({0})", patient.ExternalId);
            }

            return sb.ToString();
        }

        public static string GetPatientFullName(this PatientDetails patient)
        {
            if (patient == null)
            {
                return null;
            }

            // A null LastName gives an empty builder. MiddleName is appended only when FirstName
            // is present.
            var sb = new StringBuilder(patient.LastName);
            if (!string.IsNullOrEmpty(patient.FirstName))
            {
                sb.Append(", ");
                sb.Append(patient.FirstName);
                if (!string.IsNullOrEmpty(patient.MiddleName))
                {
                    sb.Append(" ");
                    sb.Append(patient.MiddleName);
                }
            }

            return sb.ToString();
        }
    }
}
