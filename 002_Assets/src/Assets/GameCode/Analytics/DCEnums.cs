/// <summary>
/// Account, gender, report-mode and task-type codes. The first two count from zero, while the last
/// two set explicit values starting at one.
/// </summary>
public enum DCAccountType {
    DC_Anonymous,
    DC_Registered,
    DC_SianWeibo,
    DC_QQ,
    DC_TencentWeibo,
    DC_ND91,
    DC_Type1,
    DC_Type2,
    DC_Type3,
    DC_Type4,
    DC_Type5,
    DC_Type6,
    DC_Type7,
    DC_Type8,
    DC_Type9,
    DC_Type10,
}

public enum DCGender {
    DC_UNKNOWN,
    DC_MALE,
    DC_FEMALE,
}

/// <summary>
/// No member is zero, so a default-initialized field holds no named mode.
/// </summary>
public enum DCReportMode {
    DC_DEFAULT = 1,
    DC_AFTER_LOGIN = 2,
}

public enum DCTaskType {
    DC_GuideLine = 1,
    DC_MainLine = 2,
    DC_BranchLine = 3,
    DC_Daily = 4,
    DC_Activity = 5,
    DC_Other = 6,
}
