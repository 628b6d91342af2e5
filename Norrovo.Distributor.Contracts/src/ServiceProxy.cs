/*
 * ServiceProxy wraps a WCF channel that its constructor creates from a ChannelFactory. Invoke runs
 * a call on that channel and, if the call throws, aborts the channel before rethrowing; Run does
 * the same for calls that return nothing. Dispose closes the channel first and then the factory.
 */
using System;
using System.ServiceModel;

public class ServiceProxy<TChannel> : IDisposable where TChannel : class
{
    private readonly ChannelFactory<TChannel> factory;

    private TChannel channel;

    private TChannel Channel
    {
        get
        {
            return channel;
        }
        set
        {
            channel = value;
        }
    }

    protected internal ServiceProxy(ChannelFactory<TChannel> channelFactory)
    {
        factory = channelFactory;
        CreateChannel();
    }

    protected void CreateChannel()
    {
        Channel = factory.CreateChannel();
    }

    protected void AbortChannel()
    {
        // WCF channels from ChannelFactory implement ICommunicationObject, which is why the cast
        // in CommunicationObject works.
        CommunicationObject.Abort();
    }

    protected TResult InvokeChannel<TResult>(Func<TChannel, TResult> call)
    {
        return call(Channel);
    }

    public void Run(Action<TChannel> action)
    {
        this.Invoke<int>(proxy =>
        {
            action(proxy);
            return 0;
        });
    }

    public virtual TResult Invoke<TResult>(Func<TChannel, TResult> call)
    {
        try
        {
            return this.InvokeChannel<TResult>(call);
        }
        catch
        {
            // Abort leaves this channel unusable, and only CreateChannel, which subclasses can
            // call, replaces it.
            AbortChannel();
            throw;
        }
    }

    private ICommunicationObject CommunicationObject
    {
        get
        {
            return (ICommunicationObject)Channel;
        }
    }

    public void Dispose()
    {
        CommunicationObject.Close();
        factory.Close();
    }
}
