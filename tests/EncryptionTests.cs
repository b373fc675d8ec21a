/*
 * Checks the encryption layer over PlayerPrefs and the ProtectedInt type. A written value reads
 * back, and its stored text differs from the plain value. A read returns the default for a missing
 * key, a different token or text that is not Base64. ProtectedInt keeps plain int arithmetic and
 * comparison.
 */
using System;
using System.IO;
using NordeVex.Encryption;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EncryptionTests
{
    /// <summary>
    /// Each test gets a reset engine, its own empty prefs folder and a fixed token, because the
    /// engine, prefs and token are all static.
    /// </summary>
    public EncryptionTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid());
        Encryption.SetToken("token");
    }

    [Fact]
    public void WrittenValueReadsBackAndIsNotStoredPlain()
    {
        Encryption.WriteEncrypted(GameManager.HIGH_SCORE_KEY, "7352");

        Assert.Equal(7352, Encryption.ReadEncrypted<int>(GameManager.HIGH_SCORE_KEY, 0));
        Assert.NotEqual("7352", PlayerPrefs.GetString(GameManager.HIGH_SCORE_KEY));
    }

    [Fact]
    public void AbsentKeyOtherTokenOrBrokenTextGiveTheDefault()
    {
        Assert.Equal(1, Encryption.ReadEncrypted(GameManager.HIGH_COMBO_KEY, 1));

        Encryption.WriteEncrypted(GameManager.HIGH_COMBO_KEY, "12");
        Encryption.SetToken("another token");
        Assert.Equal(1, Encryption.ReadEncrypted(GameManager.HIGH_COMBO_KEY, 1));

        PlayerPrefs.SetString(GameManager.HIGH_COMBO_KEY, "not base64!");
        Assert.Equal(1, Encryption.ReadEncrypted(GameManager.HIGH_COMBO_KEY, 1));
    }

    [Fact]
    public void ScoreRulesHoldOnProtectedInts()
    {
        ProtectedInt score = new ProtectedInt(0, 0);
        ProtectedInt combo = new ProtectedInt(1, 1);
        // The combo goes from 1 to 3, so the score becomes 0 + 2 * 3 = 6.
        combo++;
        combo++;
        score += 2 * combo;

        Assert.Equal(6, (int)score);
        Assert.True(score > 5 && combo == 3);
        Assert.True(score > new ProtectedInt(5, 0));
        Assert.False(score > new ProtectedInt(6, 0));
    }
}
