// Stand-in for the GameAnalytics SDK's event enums (progression status, resource flow, custom dimensions), global as the code names them.
public enum GAProgressionStatus
{
    Undefined = 0,
    Start = 1,
    Complete = 2,
    Fail = 3
}

public enum GAResourceFlowType
{
    Undefined = 0,
    Source = 1,
    Sink = 2
}

public enum GADimensionDef1
{
    Undefined = 0
}

public enum GADimensionDef2
{
    Undefined = 0
}

public enum GADimensionDef3
{
    Undefined = 0
}
