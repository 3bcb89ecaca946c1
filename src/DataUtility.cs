/// <summary>
/// Plain data holders for one player's saved state: level and resource condition, guardian ID,
/// unlock counters, usage limits, collection and item counts, account details, reward, store and
/// mission logs, and sound settings. Each class exposes public fields only. Most classes have a
/// parameterless constructor that fills starting values for a new player, and many also have a
/// constructor that assigns fields from positional arguments. Several parameterless constructors
/// stamp time fields with DatabaseUtility.getUpateTime(), so a default object records when it was
/// built. Nothing here validates values or keeps fields consistent with each other, such as HP
/// against its maximum, so callers own those rules.
/// </summary>
public class EPlayerCondition
{
    public int ELevel = -1;
    public int EExp;
    public int EHP;
    public int EMP;
    public int EMaxExp;
    public int EMaxHP;
    public int EMaxMP;
    public int EMissionComplete;
    public double EHPLastUpateTime;
    public double EMPLastUpateTime;
    public double EExisterChangeLastUpateTime;
    public int EItemPackageSize;
    public int ECrystalView;

    /// <summary>
    /// Starting condition for a new player: level 1, zero experience, HP and MP both 1000 out of a
    /// 1000 maximum, experience cap 1000, no missions complete, ECrystalView 7 and EItemPackageSize
    /// 200.
    /// </summary>
    public EPlayerCondition()
    {
        ELevel = 1;
        EExp = 0;
        EHP = 1000;
        EMP = 1000;
        EMaxExp = 1000;
        EMaxHP = 1000;
        EMaxMP = 1000;
        EMissionComplete = 0;
        ECrystalView = 7;
        // The clock is read once and reused, so the three timestamps of a new condition start with
        // identical values.
        double upateTime = DatabaseUtility.getUpateTime();
        EHPLastUpateTime = upateTime;
        EMPLastUpateTime = upateTime;
        EExisterChangeLastUpateTime = upateTime;
        EItemPackageSize = 200;
    }

    /// <summary>
    /// The positional order differs from the field order at the end: ECrystalView comes before
    /// EItemPackageSize. Both are ints, so swapping them compiles but stores wrong values. No
    /// argument is checked, so EHP above EMaxHP or a negative level is stored as given.
    /// </summary>
    public EPlayerCondition(int _ELevel, int _EExp, int _EHP, int _EMP, int _EMaxExp, int _EMaxHP, int _EMaxMP, int _EMissionComplete, double EHPLastUpateTime, double EMPLastUpateTime, double EExisterChangeLastUpateTime, int ECrystalView, int EItemPackageSize)
    {
        this.ELevel = _ELevel;
        this.EExp = _EExp;
        this.EHP = _EHP;
        this.EMP = _EMP;
        this.EMaxExp = _EMaxExp;
        this.EMaxHP = _EMaxHP;
        this.EMaxMP = _EMaxMP;
        this.EMissionComplete = _EMissionComplete;

        // From here on the parameters have the same names as the fields, so the this. prefix is
        // what makes each line assign the field rather than assigning the parameter to itself.
        this.EHPLastUpateTime = EHPLastUpateTime;
        this.EMPLastUpateTime = EMPLastUpateTime;
        this.EExisterChangeLastUpateTime = EExisterChangeLastUpateTime;
        this.ECrystalView = ECrystalView;
        this.EItemPackageSize = EItemPackageSize;
    }
}
/// <summary>
/// Pairs a guardian ID string with the time it was last changed.
/// </summary>
public class EPlayerConditionGuardian
{
    public string EGuardianID;
    public double EGuardianChangeLastUpateTime;

    public EPlayerConditionGuardian()
    {
        // New players start with guardian ID "EExister00001", the same name as the first counter
        // field in EPlayerExisterBookPackage.
        EGuardianID = "EExister00001";
        EGuardianChangeLastUpateTime = DatabaseUtility.getUpateTime();
    }

    public EPlayerConditionGuardian(string EGuardianID, double EGuardianChangeLastUpateTime)
    {
        this.EGuardianID = EGuardianID;
        this.EGuardianChangeLastUpateTime = EGuardianChangeLastUpateTime;
    }
}

public class EPlayerConditionUnlock
{
    public int ECrystalUnlockTimes;
    public double ECrystalUnlockUpateTime;
    public int ECrystalUnlockMaxTimes;

    /// <summary>
    /// The remaining unlock count starts equal to the maximum, 4, and the timestamp is taken at
    /// construction.
    /// </summary>
    public EPlayerConditionUnlock()
    {
        ECrystalUnlockTimes = 4;
        ECrystalUnlockUpateTime = DatabaseUtility.getUpateTime();
        ECrystalUnlockMaxTimes = 4;
    }
    /// <summary>
    /// Arguments are ordered as current times, update time, then maximum times; nothing stops
    /// current times from exceeding the maximum.
    /// </summary>
    public EPlayerConditionUnlock(int ECrystalUnlockTimes, double ECrystalUnlockUpateTime, int ECrystalUnlockMaxTimes)
    {
        this.ECrystalUnlockTimes = ECrystalUnlockTimes;
        this.ECrystalUnlockUpateTime = ECrystalUnlockUpateTime;
        this.ECrystalUnlockMaxTimes = ECrystalUnlockMaxTimes;
    }
}

/// <summary>
/// Holds three parallel triples, for HP, MP and ECrystalView, each made of a limit, a usage count
/// and a usage time.
/// </summary>
public class EPlayerConditionUsage
{
    public int EHP_Limit;
    public int EHP_Usage;
    public double EHP_UsageTime;

    public int EMP_Limit;
    public int EMP_Usage;
    public double EMP_UsageTime;

    public int ECrystalView_Limit;
    public int ECrystalView_Usage;
    public double ECrystalView_UsageTime;
    /// <summary>
    /// Every limit, usage count and time starts at zero.
    /// </summary>
    public EPlayerConditionUsage()
    {
        EHP_Limit = 0;
        EHP_Usage = 0;
        EHP_UsageTime = 0;
        EMP_Limit = 0;
        EMP_Usage = 0;
        EMP_UsageTime = 0;
        ECrystalView_Limit = 0;
        ECrystalView_Usage = 0;
        ECrystalView_UsageTime = 0;
    }
    /// <summary>
    /// Arguments follow the same triple layout, limit then usage then usage time, for HP, then MP,
    /// then ECrystalView.
    /// </summary>
    public EPlayerConditionUsage(int EHP_Limit,
    int EHP_Usage,
    double EHP_UsageTime,
    int EMP_Limit,
    int EMP_Usage,
    double EMP_UsageTime,
    int ECrystalView_Limit,
    int ECrystalView_Usage,
    double ECrystalView_UsageTime)
    {
        this.EHP_Limit = EHP_Limit;
        this.EHP_Usage = EHP_Usage;
        this.EHP_UsageTime = EHP_UsageTime;
        this.EMP_Limit = EMP_Limit;
        this.EMP_Usage = EMP_Usage;
        this.EMP_UsageTime = EMP_UsageTime;
        this.ECrystalView_Limit = ECrystalView_Limit;
        this.ECrystalView_Usage = ECrystalView_Usage;
        this.ECrystalView_UsageTime = ECrystalView_UsageTime;
    }
}

/// <summary>
/// Holds one int counter for each ID from EExister00001 to EExister00025. There is no array or map,
/// so adding an ID means adding a field here and its assignment in the constructor.
/// </summary>
public class EPlayerExisterBookPackage
{
    public int EExister00001;
    public int EExister00002;
    public int EExister00003;
    public int EExister00004;
    public int EExister00005;
    public int EExister00006;
    public int EExister00007;
    public int EExister00008;
    public int EExister00009;
    public int EExister00010;
    public int EExister00011;
    public int EExister00012;
    public int EExister00013;
    public int EExister00014;
    public int EExister00015;
    public int EExister00016;
    public int EExister00017;
    public int EExister00018;
    public int EExister00019;
    public int EExister00020;
    public int EExister00021;
    public int EExister00022;
    public int EExister00023;
    public int EExister00024;
    public int EExister00025;
    /// <summary>
    /// Every counter starts at zero.
    /// </summary>
    public EPlayerExisterBookPackage()
    {
        EExister00001 = 0;
        EExister00002 = 0;
        EExister00003 = 0;
        EExister00004 = 0;
        EExister00005 = 0;
        EExister00006 = 0;
        EExister00007 = 0;
        EExister00008 = 0;
        EExister00009 = 0;
        EExister00010 = 0;
        EExister00011 = 0;
        EExister00012 = 0;
        EExister00013 = 0;
        EExister00014 = 0;
        EExister00015 = 0;
        EExister00016 = 0;
        EExister00017 = 0;
        EExister00018 = 0;
        EExister00019 = 0;
        EExister00020 = 0;
        EExister00021 = 0;
        EExister00022 = 0;
        EExister00023 = 0;
        EExister00024 = 0;
        EExister00025 = 0;
    }
}

public class EPlayerExisterPackage
{
    public EPlayerExisterPackage()
    {
    }
}

public class EPlayerInfo
{
    public string ELoginType;
    public string ELoginName;
    public string ENickName;
    public string EUID;
    public double ELastLoginTime = -1;
    public int EContiLoginDay;
    public int ETotalLoginDay;
    public int EPayCash;
    public int EPayTimes;
    public double EPayLastUpateTime;

    public string EPlayerEmail;
    public string EPlayerPhotoUrl;
    public int EPlayerIsNewer;
    public int EPlayerIsDailyFirstSummonGet;
    public int EPlayerIsDailyFirstItemGet;

    public double EDailyShareTime;
    /// <summary>
    /// Defaults for a first login: the login timestamp is taken now, every string is empty rather
    /// than null, both login-day counts are 1, there are no payments or share time, and the three
    /// flag ints are set to 1.
    /// </summary>
    public EPlayerInfo()
    {
        ELastLoginTime = DatabaseUtility.getUpateTime();
        ELoginType = string.Empty;
        ELoginName = string.Empty;
        ENickName = string.Empty;
        EUID = string.Empty;
        EContiLoginDay = 1;
        ETotalLoginDay = 1;
        EPayCash = 0;
        EPayTimes = 0;
        EPayLastUpateTime = 0;
        EPlayerEmail = string.Empty;
        EPlayerPhotoUrl = string.Empty;
        EPlayerIsNewer = 1;
        EPlayerIsDailyFirstSummonGet = 1;
        EPlayerIsDailyFirstItemGet = 1;
        EDailyShareTime = 0;
    }
    /// <summary>
    /// Uses the same defaults as the parameterless constructor, except that the identity and
    /// profile strings come from the arguments. UID comes first, ahead of loginType. Login-day,
    /// payment and flag fields are reset every time, so values from a saved record cannot be passed
    /// through this constructor.
    /// </summary>
    public EPlayerInfo(string UID, string loginType, string loginName, string nickName, string email, string photoUrl)
    {
        ELastLoginTime = DatabaseUtility.getUpateTime();
        ELoginType = loginType;
        ELoginName = loginName;
        ENickName = nickName;
        EUID = UID;
        EContiLoginDay = 1;
        ETotalLoginDay = 1;
        EPayCash = 0;
        EPayTimes = 0;
        EPayLastUpateTime = 0;
        EPlayerEmail = email;
        EPlayerPhotoUrl = photoUrl;
        EPlayerIsNewer = 1;
        EPlayerIsDailyFirstSummonGet = 1;
        EPlayerIsDailyFirstItemGet = 1;
        EDailyShareTime = 0;
    }
}
/// <summary>
/// Contact strings for a player, all empty by default.
/// </summary>
public class EPlayerInfoLog
{
    public string PlayerName;
    public string PlayerPhone;
    public string PlayerAddress;
    public string PlayerMail;

    public EPlayerInfoLog()
    {
        PlayerAddress = string.Empty;
        PlayerMail = string.Empty;
        PlayerName = string.Empty;
        PlayerPhone = string.Empty;
    }
    /// <summary>
    /// Arguments are ordered name, phone, address, mail, unlike the reward-info constructors below,
    /// which take the address before the phone.
    /// </summary>
    public EPlayerInfoLog(string PlayerName, string PlayerPhone, string PlayerAddress, string PlayerMail)
    {
        this.PlayerAddress = PlayerAddress;
        this.PlayerMail = PlayerMail;
        this.PlayerName = PlayerName;
        this.PlayerPhone = PlayerPhone;
    }
}

/// <summary>
/// Holds one int count for each item ID, with each ID as its own field.
/// </summary>
public class EPlayerItemPackage
{
    public int EItem00001;
    public int EItem00002;
    public int EItem00003;
    public int EItem00004;
    public int EItem00005;
    public int EItem00006;
    public int EItem00007;
    public int EItem00008;
    public int EItem00009;
    public int EItem00010;
    public int EItem00011;
    public int EItem00012;
    public int EItem00013;
    public int EItem00014;
    public int EItem00015;
    public int EItem00016;
    public int EItem00017;
    public int EItem00018;
    public int EItem00019;
    public int EItem00020;
    public int EItem00021;
    public int EItem00022;
    public int EItem00023;
    public int EItem00024;
    public int EItem00025;
    public int EItem00026;
    public int EItem00027;
    public int EItem10000;
    public int EItem20000;
    public int EItem50000;
    public int EItem50001;
    public int EItem50002;
    public int EItem50003;
    public int EItem50004;
    public int EItem50005;
    public int EItem90001;
    public int EItem99999;

    /// <summary>
    /// Starter inventory: 5, 3 and 1 of EItem00001 to EItem00003, the same 5, 3 and 1 for
    /// EItem00005 to EItem00007, and zero for the rest up to EItem00027. EItem10000 through
    /// EItem99999 are not assigned here and keep int's default of 0.
    /// </summary>
    public EPlayerItemPackage()
    {
        EItem00001 = 5;
        EItem00002 = 3;
        EItem00003 = 1;
        EItem00004 = 0;
        EItem00005 = 5;
        EItem00006 = 3;
        EItem00007 = 1;
        EItem00008 = 0;
        EItem00009 = 0;
        EItem00010 = 0;
        EItem00011 = 0;
        EItem00012 = 0;
        EItem00013 = 0;
        EItem00014 = 0;
        EItem00015 = 0;
        EItem00016 = 0;
        EItem00017 = 0;
        EItem00018 = 0;
        EItem00019 = 0;
        EItem00020 = 0;
        EItem00021 = 0;
        EItem00022 = 0;
        EItem00023 = 0;
        EItem00024 = 0;
        EItem00025 = 0;
        EItem00026 = 0;
        EItem00027 = 0;
    }
    /// <summary>
    /// Takes all 37 counts in declaration order: the 27 sequential IDs, then EItem10000,
    /// EItem20000, EItem50000 to EItem50005, EItem90001 and EItem99999.
    /// </summary>
    public EPlayerItemPackage(
                int EItem00001V,
                int EItem00002V,
                int EItem00003V,
                int EItem00004V,
                int EItem00005V,
                int EItem00006V,
                int EItem00007V,
                int EItem00008V,
                int EItem00009V,
                int EItem00010V,
                int EItem00011V,
                int EItem00012V,
                int EItem00013V,
                int EItem00014V,
                int EItem00015V,
                int EItem00016V,
                int EItem00017V,
                int EItem00018V,
                int EItem00019V,
                int EItem00020V,
                int EItem00021V,
                int EItem00022V,
                int EItem00023V,
                int EItem00024V,
                int EItem00025V,
                int EItem00026V,
                int EItem00027V,
                int EItem10000V,
                int EItem20000V,
                int EItem50000V,
                int EItem50001V,
                int EItem50002V,
                int EItem50003V,
                int EItem50004V,
                int EItem50005V,
                int EItem90001V,
                int EItem99999V
            )
    {
        EItem00001 = EItem00001V;
        EItem00002 = EItem00002V;
        EItem00003 = EItem00003V;
        EItem00004 = EItem00004V;
        EItem00005 = EItem00005V;
        EItem00006 = EItem00006V;
        EItem00007 = EItem00007V;
        EItem00008 = EItem00008V;
        EItem00009 = EItem00009V;
        EItem00010 = EItem00010V;
        EItem00011 = EItem00011V;
        EItem00012 = EItem00012V;
        EItem00013 = EItem00013V;
        EItem00014 = EItem00014V;
        EItem00015 = EItem00015V;
        EItem00016 = EItem00016V;
        EItem00017 = EItem00017V;
        EItem00018 = EItem00018V;
        EItem00019 = EItem00019V;
        EItem00020 = EItem00020V;
        EItem00021 = EItem00021V;
        EItem00022 = EItem00022V;
        EItem00023 = EItem00023V;
        EItem00024 = EItem00024V;
        EItem00025 = EItem00025V;
        EItem00026 = EItem00026V;
        EItem00027 = EItem00027V;
        EItem10000 = EItem10000V;
        EItem20000 = EItem20000V;
        EItem50000 = EItem50000V;
        EItem50001 = EItem50001V;
        EItem50002 = EItem50002V;
        EItem50003 = EItem50003V;
        EItem50004 = EItem50004V;
        EItem50005 = EItem50005V;
        EItem90001 = EItem90001V;
        EItem99999 = EItem99999V;
    }
}

/// <summary>
/// Has the same five strings as EPlayerRewardInfo but no isMailed flag. There is no parameterless
/// constructor, so every instance must be built with all five values.
/// </summary>
public class EPlayerPlayerRewardInfo
{
    public string PlayerName;
    public string PlayerAddress;
    public string PlayerPhone;
    public string PlayerMail;

    /// <summary>
    /// The update time is kept as a string here, unlike the double timestamps that getUpateTime
    /// supplies elsewhere in this file.
    /// </summary>
    public string PlayerUpdateTime;
    public EPlayerPlayerRewardInfo(string PlayerName, string PlayerAddress, string PlayerPhone, string PlayerMail, string PlayerUpdateTime)
    {
        this.PlayerName = PlayerName;
        this.PlayerAddress = PlayerAddress;
        this.PlayerPhone = PlayerPhone;
        this.PlayerMail = PlayerMail;
        this.PlayerUpdateTime = PlayerUpdateTime;
    }
}
public class EPlayerRewardInfo
{
    public string PlayerName;
    public string PlayerAddress;
    public string PlayerPhone;
    public string PlayerMail;

    public string PlayerUpdateTime;

    /// <summary>
    /// A string flag rather than an int; the only constructor sets it to "0", so every new record
    /// starts with that value.
    /// </summary>
    public string isMailed;

    public EPlayerRewardInfo(string PlayerName, string PlayerAddress, string PlayerPhone, string PlayerMail, string PlayerUpdateTime)
    {
        this.PlayerName = PlayerName;
        this.PlayerAddress = PlayerAddress;
        this.PlayerPhone = PlayerPhone;
        this.PlayerMail = PlayerMail;
        this.PlayerUpdateTime = PlayerUpdateTime;
        isMailed = "0";
    }
}
public class EPlayerStoreLog
{
    public string EStoreProductID = string.Empty;
    public int EStoreProductPcs;
    public int EStoreProductPrice;
    /// <summary>
    /// A fresh log holds the product ID "Initial" with zero pieces and zero price.
    /// </summary>
    public EPlayerStoreLog()
    {
        EStoreProductID = "Initial";
        EStoreProductPcs = 0;
        EStoreProductPrice = 0;
    }

    public EPlayerStoreLog(string EStoreProductID, int EStoreProductPcs, int EStoreProductPrice)
    {
        this.EStoreProductID = EStoreProductID;
        this.EStoreProductPcs = EStoreProductPcs;
        this.EStoreProductPrice = EStoreProductPrice;
    }
}
public class EPlayerStorePayLog
{
    public string EPayProductID = string.Empty;
    public int EPayProductPrice;
    /// <summary>
    /// A fresh log holds the product ID "Initial" with a zero price.
    /// </summary>
    public EPlayerStorePayLog()
    {
        EPayProductID = "Initial";
        EPayProductPrice = 0;
    }

    public EPlayerStorePayLog(string EPayProductID, int EPayProductPrice)
    {
        this.EPayProductID = EPayProductID;
        this.EPayProductPrice = EPayProductPrice;
    }
}
/// <summary>
/// The empty constructor leaves the field initializers in effect: both strings are empty and
/// GotReward is 0.
/// </summary>
public class EPlayerSummonMissionLog
{
    public string SummonMissionID = string.Empty;
    public int GotReward;
    public string Time = string.Empty;
    public EPlayerSummonMissionLog()
    {
    }
}

public class EPlaySetting
{
    public int EBGMSound;
    public int EAudioSound;
    /// <summary>
    /// Both sound settings start at 1.
    /// </summary>
    public EPlaySetting()
    {
        EBGMSound = 1;
        EAudioSound = 1;
    }
    public EPlaySetting(int EBGMSound, int EAudioSound)
    {
        this.EBGMSound = EBGMSound;
        this.EAudioSound = EAudioSound;
    }
}
public class ESurpriseRewardLog
{
    public int ESurpriseRewardPcs;
    public string ESurpriseRewardTime;
    public string ESurpriseRewardAddress;
    /// <summary>
    /// Starts with a zero count and empty time and address strings. It has no other constructor, so
    /// these values can only be changed by assigning the fields.
    /// </summary>
    public ESurpriseRewardLog()
    {
        ESurpriseRewardPcs = 0;
        ESurpriseRewardTime = string.Empty;
        ESurpriseRewardAddress = string.Empty;
    }
}
