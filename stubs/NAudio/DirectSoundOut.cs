// Stand-in for NAudio's DirectSoundOut, which the served NAudio packages (3.x) no longer hold: the
// second audio output the program falls back to plays through the served WASAPI output instead.
namespace NAudio.Wave
{
    public class DirectSoundOut : WasapiOut
    {
    }
}
