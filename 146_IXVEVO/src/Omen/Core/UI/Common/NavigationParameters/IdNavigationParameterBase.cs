namespace IXVEVO.Omen.Core.UI.Common.NavigationParameters
{
    public interface IRewardNavigationParameter
    {
    }

    internal abstract class IdNavigationParameterBase<T>
    {
        protected IdNavigationParameterBase(T id)
        {
            Id = id;
        }

        public T Id { get; }
    }
}
