// Stand-in for the Facebook Audience Network SDK's screen-size bridge interface, which the project's AdUtilityBridge implements.
namespace AudienceNetwork.Utility
{
    public interface IAdUtilityBridge
    {
        double deviceWidth();
        double deviceHeight();
        double width();
        double height();
        double convert(double deviceSize);
        void prepare();
    }
}
