using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Delivers notifications by name: publishing one calls, before PublishNotification returns, the
/// named method of every component subscribed to that name. The method is passed the notification
/// when it takes one parameter and nothing when it takes none.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
	#region - Class Variables -

	private const string DefaultCenterName = "Notification Center";
	private static NotificationCenter defaultCenter;

	#endregion

	#region - Instance Variables -

	private Dictionary<string, List<NotificationSubscriptionInfo>> subscriptions;

	#endregion

	#region - Instance Methods/Properties -

	public static bool DefaultCenterCreated { get { return defaultCenter != null; } }

	public static NotificationCenter DefaultCenter
	{
		get
		{
			if(!DefaultCenterCreated)
				defaultCenter = SingletonUtility.LoadSingleton<NotificationCenter>(DefaultCenterName);
			return defaultCenter;
		}
	}

	private Dictionary<string, List<NotificationSubscriptionInfo>> Subscriptions
	{
		get
		{
			if(subscriptions == null)
				subscriptions = new Dictionary<string, List<NotificationSubscriptionInfo>>();
			return subscriptions;
		}
	}

	/// <summary>
	/// Subscribing the same component and method twice to one name still delivers once.
	/// </summary>
	public void AddSubscriber(Component subscriber, string notificationName, string methodName)
	{
		if(subscriber == null || notificationName == null || methodName == null)
			return;

		List<NotificationSubscriptionInfo> subscribers;
		if(!Subscriptions.TryGetValue(notificationName, out subscribers))
		{
			subscribers = new List<NotificationSubscriptionInfo>();
			Subscriptions[notificationName] = subscribers;
		}

		if(IndexOfSubscription(subscribers, subscriber, methodName) < 0)
			subscribers.Add(new NotificationSubscriptionInfo(subscriber, methodName));
	}

	public void RemoveSubscriber(Component subscriber, string notificationName, string methodName)
	{
		if(notificationName == null)
			return;

		List<NotificationSubscriptionInfo> subscribers;
		if(!Subscriptions.TryGetValue(notificationName, out subscribers))
			return;

		int index = IndexOfSubscription(subscribers, subscriber, methodName);
		if(index >= 0)
			subscribers.RemoveAt(index);
	}

	/// <summary>
	/// Subscribers are called in the order they subscribed. Destroyed subscribers are dropped, and
	/// a subscriber without a matching method is skipped. An exception thrown by a subscriber
	/// reaches the publisher, and later subscribers are not called.
	/// </summary>
	public void PublishNotification(Notification notification)
	{
		List<NotificationSubscriptionInfo> subscribers;
		if(notification == null || notification.Name == null || !Subscriptions.TryGetValue(notification.Name, out subscribers))
			return;

		subscribers.RemoveAll(info => info.Subscriber == null);

		// A copy, so subscribers may subscribe or unsubscribe while being called.
		foreach(NotificationSubscriptionInfo info in subscribers.ToArray())
		{
			if(info.Subscriber != null)
				Deliver(info.Subscriber, info.MessageName, notification);
		}
	}

	private static int IndexOfSubscription(List<NotificationSubscriptionInfo> subscribers, Component subscriber, string methodName)
	{
		for(int i = 0; i < subscribers.Count; i++)
		{
			if(subscribers[i].Subscriber == subscriber && subscribers[i].MessageName == methodName)
				return i;
		}
		return -1;
	}

	private static void Deliver(Component subscriber, string methodName, Notification notification)
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The most derived class is searched first, as are methods taking the notification before
		// those taking nothing.
		for(Type type = subscriber.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo parameterless = null;
			foreach(MethodInfo method in type.GetMethods(Flags))
			{
				if(method.Name != methodName || method.IsGenericMethodDefinition)
					continue;

				ParameterInfo[] parameters = method.GetParameters();
				if(parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(notification))
				{
					Invoke(method, subscriber, new object[] { notification });
					return;
				}
				if(parameters.Length == 0 && parameterless == null)
					parameterless = method;
			}

			if(parameterless != null)
			{
				Invoke(parameterless, subscriber, null);
				return;
			}
		}
	}

	private static void Invoke(MethodInfo method, Component subscriber, object[] arguments)
	{
		try
		{
			method.Invoke(subscriber, arguments);
		}
		catch(TargetInvocationException exception)
		{
			// Rethrows the subscriber's own exception rather than the reflection wrapper.
			ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
		}
	}

	#endregion
}
