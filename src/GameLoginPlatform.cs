/// <summary>
/// Login platform and account type codes, both stored in one byte. GLP_Android (5) and GLP_ANDROID
/// (9) are separate values that differ only in letter case.
/// </summary>
public enum GameLoginPlatform : byte
{
    GLP_LocolJoy = 1,
    GLP_91NDIOS = 2,
    GLP_PPIOS = 3,
    GLP_APP = 4,
    GLP_Android = 5,
    GLP_WP8 = 6, 
    GLP_HAIMA = 7, 
    GLP_JOYO = 8,
    GLP_ANDROID = 9,
    GLP_IAP = 10,
    GLP_GAMECENTER = 11,
    GLP_GOOGLEPLAY = 12,
    GLP_FACEBOOK  = 13,
    GLP_HELPSHIFT = 14,
    GLP_MFACE360 = 15,
};

public enum LoginAccountTypeEnum : byte
{
    LATE_DEFAULT = 0,
    LATE_CYMEVEL = 1,
    LATE_DEVICE = 2,
    LATE_91ND = 3,
    LATE_PP = 4,
    LATE_ANDROID = 5,
    LATE_HAIMA = 6
}
