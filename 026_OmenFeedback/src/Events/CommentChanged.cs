using Prism.Events;

namespace OmenFeedback.Events
{
    //Used to fire an event when the comment's box Text has chnaged.
    public class CommentChanged : PubSubEvent<bool>
    {

    }
}
