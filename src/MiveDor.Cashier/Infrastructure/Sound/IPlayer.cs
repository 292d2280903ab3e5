/*
 * Sound playback contract with async play and a volume setter, plus two plain mutable structs
 * bundling play fields and a token with a time.
 */
using System;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Infrastructure.Sound;

public interface IPlayer
{
    Task PlayAsync(string file);
    void SetVolume(int Volume);
}

public struct PlayStruct
{
    public string msg;
    public bool is_money;
    public string external_file;
}

public struct WaitData
{
    public string token;
    public DateTime date;
}
