/*
 * Each round starts eight threads together on a queue name not used before, has each ask the
 * shared factory for a producer, then checks that no call threw and that every thread got the same
 * instance.
 */
using DALLALIN.RMS.Services.RabbitMQ;
using Xunit;

namespace DALLALIN.RMS.Tests.Services
{
    // The shared RabbitMQ factory hands out one message producer per queue, also when several threads ask for the
    // same new queue at once.
    public class RabbitMQFactoryTests
    {
        [Fact]
        public void ThreadsAskingForOneNewQueueShareOneProducer()
        {
            const int threads = 8;
            // Each round uses a fresh queue so the factory has to create a producer every time,
            // and 200 rounds give the race many chances to show.
            for (int round = 0; round < 200; round++)
            {
                string queue = "queue-" + Guid.NewGuid().ToString("N");
                var products = new IMessageProduct[threads];
                var errors = new List<Exception>();
                // The barrier lets no thread go until all eight have arrived, so their
                // CreateProduct calls start as close together as possible.
                var start = new Barrier(threads);
                var workers = Enumerable.Range(0, threads).Select(i => new Thread(() =>
                {
                    start.SignalAndWait();
                    try
                    {
                        products[i] = RabbitMQFactory.Instance.CreateProduct(queue);
                    }
                    catch (Exception ex)
                    {
                        // The list is shared by all worker threads, so adding to it is locked.
                        lock (errors) errors.Add(ex);
                    }
                })).ToList();
                workers.ForEach(t => t.Start());
                workers.ForEach(t => t.Join());

                Assert.Empty(errors);
                // Compares by reference with the first thread's result.
                Assert.All(products, p => Assert.Same(products[0], p));
            }
        }
    }
}
