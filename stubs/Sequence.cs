// Stand-in for the BaseService sequence module: numbers 1, 2, 3... per application and code, held in memory.
using System.Collections.Concurrent;
using GALREVAN.BaseService.Business.Sequence.Models;

namespace GALREVAN.BaseService.Business.Sequence.Models
{
    public class SequenceModel
    {
        public string Value { get; set; }
    }
}

namespace GALREVAN.BaseService.Business.Sequence
{
    public interface ISequenceService
    {
        /// <summary>
        /// The next value of the sequence; with increase false it is only read, not taken.
        /// </summary>
        Task<SequenceModel> GetNextSequenceByCode(Guid applicationId, string code, bool increase);
    }

    public class SequenceService : ISequenceService
    {
        private readonly ConcurrentDictionary<(Guid, string), int> _lastValues = new();

        public Task<SequenceModel> GetNextSequenceByCode(Guid applicationId, string code, bool increase)
        {
            var value = increase
                ? _lastValues.AddOrUpdate((applicationId, code), 1, (_, last) => last + 1)
                : _lastValues.GetValueOrDefault((applicationId, code)) + 1;
            return Task.FromResult(new SequenceModel { Value = value.ToString() });
        }
    }
}
