/*
 * Ways of building title bar text, each turning patient details into one string. The release and
 * tech preview generators use the patient details summary, and the tech preview adds a localized
 * prefix joined by two spaces, a hyphen and two spaces. The NorreDex and JalroTra generators show
 * only the external id.
 */
using CariVu.BangLib;
using CariVu.Model;

namespace CariVu.Services
{
    public abstract class BaseTitleBarGenerator : ITitleBarGenerator
    {
        public abstract string TitleBar(PatientDetails patient);
    }

    public class ReleaseTitleBarGenerator : BaseTitleBarGenerator
    {
        public override string TitleBar(PatientDetails patient)
        {
            return patient.GetPatientDetailsSummary();
        }
    }

    public class NorreDexTitleBarGenerator : BaseTitleBarGenerator
    {
        public override string TitleBar(PatientDetails patient)
        {
            return patient.ExternalId;
        }
    }

    public class JalroTraTitleBarGenerator : BaseTitleBarGenerator
    {
        public override string TitleBar(PatientDetails patient)
        {
            return patient.ExternalId;
        }
    }

    public class TechPreviewTitleBarGenerator : BaseTitleBarGenerator
    {
        public override string TitleBar(PatientDetails patient)
        {
            return $"{Properties.Resources.WindowTitlePrefixTechPreview}  -  {patient.GetPatientDetailsSummary()}";
        }
    }
}
