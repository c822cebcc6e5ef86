/*
 * Test double for IRFIDClient that fabricates tags on the task-pool scheduler, stores them locally
 * and returns them after Latency. GetTags clears stored tags, markers and actions not linked to
 * items, then builds twenty tags. GetTag saves one tag per physical id, and LoadAllData reports
 * completion at once. Flags let a test force failures or an empty tag list. The four-argument
 * GetTags overload throws NotSupportedException.
 */
using System;
using Mirivan.Mobile.Toolkit;
using System.Threading;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;
using ActiveRecord.Mobile;

namespace Mirivan.Mobile.eCommunity
{
    public class RFIDClientMock : IRFIDClient
    {
        public RFIDClientMock()
        {
            ResetLatency ();
        }

        public TimeSpan Latency { get; set; }

        public void ResetLatency ()
        {
            Latency = TimeSpan.FromSeconds(0);            
        }

        public bool GetTagsShouldFail { get; set; }
        public bool GetTagsShouldReturnEmpty { get; set; }
        public IObservable<List<Tag>> GetTags (string category, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken))
        {            
            return Observable
                .Start(() =>
                    {
                        // Failure is raised before any delete, so a failing call leaves stored
                        // data untouched.
                        if (GetTagsShouldFail) throw new Exception("Should fail !");

                        // Delete markers, tags & actions
                        ActiveModel<Tag>.DeleteAll();
                        GameAction.DeleteWhereNotLinkedToItem();

                        ActiveModel<Marker>.DeleteAll();

                        // The empty case returns after the deletes, so stored tags and markers are
                        // still cleared.
                        if (GetTagsShouldReturnEmpty) return Enumerable.Empty<Tag>().ToList();

                        var categories = new List<string>() { category };

                        // Tags 0 to 9 carry only the requested category. id%90 and id%180 keep
                        // coordinates in valid ranges; for example, id 5 lies at latitude 5,
                        // longitude 5.
                        var res = Enumerable.Range(0,10).Select(id => new Tag { Id = id, 
                                                                                    Name = "Tag #" + id, 
                                                                                    Categories = categories,
                                                                                    Latitude=(id%90),
                                                                                    Longitude=(id%180)}).ToList();
                        
                        // A fresh list, so the first ten tags keep their single-category list.
                        // Tags 10 to 19 share this list of the category plus three more.
                        categories = new List<string>() { category };
                        categories.Add("Restaurant");
                        categories.Add("Cinema");
                        categories.Add("Theme Park");

                        res.AddRange(Enumerable.Range(10,10)
                                               .Select(i => new Tag { Id=i,
                                                                      Name="Tag #"+i, 
                                                                      Categories=categories,
                                                                      Latitude=(i%90), 
                                                                      Longitude = (i%180)}).ToList());


                        // All twenty are inserted in one call after Tag.DeleteAll, so ids 0 to 19
                        // are free.
                        ActiveModel<Tag>.InsertAll(res);

                        return res;
                }, RxApp.TaskpoolScheduler)
                .Delay(Latency, RxApp.TaskpoolScheduler);
        }

        public bool GetTagShouldFail { get; set; }
        public IObservable<Tag> GetTag (int physicalId, TechnologyType type, TimeSpan timeout = default(TimeSpan), CancellationToken ct = default(CancellationToken))
        {
            return Observable
                .Start(() =>
                    {

                        if (GetTagShouldFail) throw new Exception("Should fail !");

                        // For an int, GetHashCode returns the value itself, so physical id 42
                        // yields tag 42 at latitude 47, longitude 7. The type argument is not
                        // used.
                        var res = new Tag { Id = physicalId.GetHashCode(), Name = "Tag #" + physicalId.ToString (), Latitude = 47.0, Longitude = 7.0 };
                        res.Save ();
                        return res;
                    }, RxApp.TaskpoolScheduler)
                .Delay(Latency, RxApp.TaskpoolScheduler);
        }

        public IObservable<float> LoadAllData(CancellationToken ct = default(CancellationToken))
        {
            // Emits 1.0 once and completes without touching storage.
            return Observable.Return(1.0f);
        }

        public IObservable<List<Tag>> GetTags(
            string category = null,
            TimeSpan timeout = default(TimeSpan),
            CancellationToken ct = default(CancellationToken),
            bool includeCircuitTotems = false)
        {
            // This overload throws when called, whatever arguments it gets.
            throw new NotSupportedException();
        }
    }
}
