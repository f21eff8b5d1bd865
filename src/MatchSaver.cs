/// <summary>
/// Builds one match record as a JSON object through its setters while a game runs; Save then gzips
/// it, encodes it as Base64, appends it to the "savedMatchs" list in ZPlayerPrefs, asks
/// FirebaseManager to sync and starts a fresh record. Setters for a match must therefore be called
/// before its Save.
/// </summary>
public class MatchSaver
{
    JSONObject _match = new JSONObject();
    public MatchSaver()
    {
        _match = new JSONObject();
    }

    public void SetType(string s)
    {
        _match.SetField("type", s);
    }

    public void SetFirstPlayer(int index)
    {
        _match.SetField("firstPlayer", index);
    }

    public void SetBetValue(long b)
    {
        _match.SetField("bet", (float)b);
    }

    public void SetCurrentMoney(long[] moneys)
    {
        JSONObject money = new JSONObject();
        foreach (var m in moneys)
            money.Add(m);
        _match.SetField("money", money);
    }

    public void SetAiTypes(string[] aiTypes)
    {
        JSONObject ai = new JSONObject();
        foreach (var m in aiTypes)
            ai.Add(m);
        _match.SetField("aiTypes", ai);
    }

    public void SetDanhSachBai(int indexP, System.Collections.Generic.List<int> dsBai)
    {
        JSONObject danhBai = new JSONObject();
        JSONObject baiNguoiChoi = new JSONObject();
        baiNguoiChoi.SetField("p", indexP);
        // Each deal is a BitsHandle mask of the cards written as a decimal string; calls after the
        // first append to the same "phatBai" array.
        baiNguoiChoi.SetField("list", BitsHandle.ListToUlong(dsBai).ToString());
        danhBai.Add(baiNguoiChoi);
        if (!_match.HasField("phatBai"))
        {
            _match.SetField("phatBai", danhBai);
        }
        else
        {
            _match.GetField("phatBai").Add(baiNguoiChoi);
        }
    }

    public void SetMoneysChange(long[] moneys)
    {
        if (!_match.HasField("moneyChange"))
        {
            JSONObject money = new JSONObject();
            foreach (var m in moneys)
                money.Add(m);
            _match.SetField("moneyChange", money);
        }
        else
        {
            // The first call stores the amounts; later calls add each entry onto the stored one,
            // so moneys needs at least as many entries as the first array.
            var money = _match.GetField("moneyChange").list;
            for (int i = 0; i < money.Count; ++i)
                money[i].i += moneys[i];
        }
    }

    public void SetBxh(int[] bxh)
    {
        JSONObject xephang = new JSONObject();
        foreach (var m in bxh)
            xephang.Add(m);
        _match.SetField("bxh", xephang);
    }

    public void AddHitCard(HitCard h, int roundIndex)
    {
        JSONObject hitCard = new JSONObject();
        hitCard.SetField("p", h.PlayerHit);
        hitCard.SetField("type", h.Type);
        hitCard.SetField("list", BitsHandle.ListToUlong(h.ListCard).ToString());
        hitCard.SetField("round", roundIndex);
        // The history array is created on the first hit, and each entry keeps the player, type
        // code, card mask string and round.
        if (_match.GetField("historyHit") == null)
        {
            _match.AddField("historyHit", new JSONObject());
        }
        _match.GetField("historyHit").Add(hitCard);
    }
    
    public void Save()
    {
        if (_match.IsNull)
            return;
        // Reads the existing list so earlier matches are kept and this one is appended.
        var saveMatch = new JSONObject(ZPlayerPrefs.GetString("savedMatchs"), -2, false, false);
        saveMatch.Add(ZipNBase64(_match.ToString()));
        ZPlayerPrefs.SetString("savedMatchs", saveMatch.ToString());
        ZPlayerPrefs.Save();
        Singleton<FirebaseManager>.Instance.SaveMatch();
        _match = new JSONObject();
    }

    string ZipNBase64(string m)
    {
        byte[] zipMatch = GZipCompress.Zip(m);
        return System.Convert.ToBase64String(zipMatch);
    }
}
