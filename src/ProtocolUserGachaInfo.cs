/*
 * Gacha info payload with one mutable-data entry per gacha, sent back in UserGachaInfoCmd's reply.
 */
using System.Collections.Generic;

public class ProtocolUserGachaInfo
{
    public List<GachaMutableData> infoList;                 // ガチャの残り回数を返す.
}
