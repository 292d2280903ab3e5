/*
 * Maps a PlayerType value to a new IPlayer instance; each call returns a fresh object.
 */
using System.Media;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    /// <summary>  
    /// 用于创建Player类
    /// </summary>  
    public static class PlayerFactory
    {
        /// <summary>  
        /// 外部只需调用这个方法来创建约定类  
        /// </summary>  
        /// <param name="playerType"></param>  
        /// <returns></returns>  
        public static IPlayer CreatePlayer(PlayerType playerType)
        {
            // Values outside the four named members, such as an integer cast to PlayerType, fall
            // through to CSCoreAudioPlayer, just like CSCore.
            switch (playerType)
            {
                case PlayerType.MediaPlayer:
                    return new MediaPlayerPlayer();
                case PlayerType.MciPlayer:
                    return new MCIPlayer();
                case PlayerType.NAudio:
                    return new NAudioPlayer();
                case PlayerType.CSCore:
                    return new CSCoreAudioPlayer();
            }
            return new CSCoreAudioPlayer();
        }
        /// <summary>
        /// SoundUtil builds its playback queue with MediaPlayer.
        /// </summary>
        public enum PlayerType
        {
            MediaPlayer,
            MciPlayer,
            NAudio,
            CSCore
        }
    }
}
