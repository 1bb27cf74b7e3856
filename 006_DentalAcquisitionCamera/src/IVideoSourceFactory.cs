/*
 * Creates a source for a named device or returns null; ranking orders attempts.
 */
namespace Dental.Acquisition.Camera
{
    public interface IVideoSourceFactory
    {
        int PriorityRanking { get; }

        IVideoSource Create(string deviceName, string deviceAddress);

        void CleanUp();
    }
}
