using System.ServiceModel;

namespace PrileTor.ICRUDS.Extension
{
    /// <summary>
    /// Session-bound form of <see cref="IWCFService{T}"/>: one service instance serves one client
    /// session, so an authentication holds for the calls that follow it.
    /// </summary>
    [ServiceContract(Name = "IWCFSessionServiceOf{0}", SessionMode = SessionMode.Required)]
    public interface IWCFSessionService<T> : IWCFService<T> where T : class
    {
    }

    /// <summary>
    /// Asynchronous form of <see cref="IWCFSessionService{T}"/> for clients.
    /// </summary>
    [ServiceContract(Name = "IWCFSessionServiceOf{0}", SessionMode = SessionMode.Required)]
    public interface IWCFSessionServiceAsync<T> : IWCFServiceAsync<T> where T : class
    {
    }
}
