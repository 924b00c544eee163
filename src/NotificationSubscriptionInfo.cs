/*
 * Pairs a subscriber component with the message name it subscribed under; both can be reassigned.
 */
using UnityEngine;

public class NotificationSubscriptionInfo
{   
    public NotificationSubscriptionInfo(Component subscriber, string messageName)
    {
        Subscriber = subscriber;
        MessageName = messageName;
    }

    public Component Subscriber { get; set; }
    public string MessageName { get; set; }
    
}
