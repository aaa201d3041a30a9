/// <summary>
/// Report source tags; Report_CTA_Unlock2 is 0 and the default, and None is 7.
/// </summary>
public enum REGISTER_RESULT_SOURCE_REPORT_L2
{
    Report_CTA_Unlock2,
    Report_CTA_iSpeak2,
    Report_CTA_JalnenixCall2,
    Report_CTA_Advice2,
    Report_CTA_Promo2,
    Report_CTA_BGV2,
    Report_CTA_LiveClass2,
    None,
}
