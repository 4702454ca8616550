/*
 * Holds the limit of 200 selected employees; the class is internal.
 */
namespace com.torlario.tms.feedback.service
{
    class FeedbackCentralConstants
    {
        public const int MAX_SELECTED_EMPLOYEES = 200;

    }
}
