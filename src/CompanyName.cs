/// <summary>
/// Names selectable by this enum; None comes first, so it is the default value.
/// </summary>
public enum CompanyName
{
    None,
    cchl,
    ccsk,
    hs,
    jfh,
    lyt,
    sns,
    szlh,
    yly,
    zjld,
    zyhl,
    zytd
}
