/*
 * A process-wide singleton loads the image database found at VixWin.DBPath on a background thread,
 * keeps the current DataView of images, and passes loading progress and results to the UI through
 * its events. Init starts a "DataLoad" worker that builds a new VxImageDataSet. Setting
 * ImageFilter starts a "DataUpdate" worker that queries that data set again with the filter text.
 * Both workers hold workerLock for their whole run, raise Processing first, then DataLoaded or
 * DataUpdated, and end with Ready or Error. Patients, ImageTypes, the creation-date properties,
 * GetImage and FindPatients read myData, which only a DataLoad worker sets.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

namespace VixWinLogBook
{
	/// <summary>
	/// Summary description for BusinessLogic.
	/// </summary>
	public sealed class BusinessLogic
	{
        /// <summary>
        /// Volatile, so a thread that passes the unlocked null check in Instance sees the fully
        /// constructed object.
        /// </summary>
        private static volatile BusinessLogic instance;
        private static object syncRoot = new Object();

        private const String IMAGEPATH = "ImagePath";

        /// <summary>
        /// Fallback values returned by MinCreationDate and MaxCreationDate when no image row has a
        /// CreationDate.
        /// </summary>
        DateTime MinDate = new DateTime(1900, 01, 01);
        DateTime MaxDate = new DateTime(2100, 01, 01);

        /// <summary>
        /// Filter text that DataUpdateFunc passes to GetImages; it starts empty.
        /// </summary>
        private string myImageFilter = "";
        VxImageDataSet myData;
        /// <summary>
        /// Tracks whether the three forwarding handlers are attached to the current myData, so they
        /// are attached once to each new data set.
        /// </summary>
        bool IsDataEventsLinked = false;
        /// <summary>
        /// Result of the most recent load or update. Worker threads replace the whole reference,
        /// and the Images property hands out this same object.
        /// </summary>
        DataView myImages;

        string ImagesPath = "";

        /// <summary>
        /// The most recently started worker. Each worker sets it to null in its finally block, so
        /// null means no worker is known to be running.
        /// </summary>
        Thread SelectionThread;
        /// <summary>
        /// Held by each DataLoad and DataUpdate worker for its whole run, so a worker started while
        /// another one still runs waits for it instead of sharing myData and myImages with it.
        /// </summary>
        private object workerLock = new Object();

		/// <summary>
		/// Private, so instances can only be obtained through Instance.
		/// </summary>
		private BusinessLogic()
		{
		}

        public static BusinessLogic Instance
        {
            get {
                // Double-checked locking: the outer check avoids taking the lock once the instance
                // exists, and the inner check stops two threads that both saw null from each
                // creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BusinessLogic();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Starts the asynchron process to load the search results of the image data base
        /// </summary>
        /// <param name="statusUpdate">The delegate method for the update event</param>
        public void Init(EventHandler<VxStatusEventArgs> statusUpdate)
        {
            // When DBPath is null, nothing is started and no event is raised.
            ImagesPath = VixWin.DBPath;
            if (ImagesPath != null)
            {
                // Join waits at most 500 ms, so the caller is not held up. The new thread is
                // started either way and waits on workerLock until the previous worker has finished.
                if (SelectionThread != null &&
                    (SelectionThread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0)
                {
                    try
                    {
                        SelectionThread.Join(500);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                // The delegate captures statusUpdate. DataLoadFunc subscribes it to the new data
                // set before loading, so the caller receives status from the load itself.
                ThreadStart ts = new ThreadStart(delegate()
                    {
                        lock (workerLock)
                        {
                            DataLoadFunc(statusUpdate);
                        }
                    });
                SelectionThread = new Thread(ts);
                SelectionThread.Name = "DataLoad";
                SelectionThread.Start();
            }
        }

        public DataView Patients
        {
            get
            {
                // Queries myData with an empty filter string each time the property is read.
                return myData.GetPatients("");
            }
        }

        public DataView Images
        {
            get
            {
                return myImages;
            }
        }

        public DataView ImageTypes
        {
            get
            {
                return myData.GetImageTypes("");
            }
        }

        /// <summary>
        /// Sets the text for Image filtering
        /// </summary>
        public string ImageFilter
        {
            get
            {
                return myImageFilter;
            }
            set
            {
                // Only a changed value starts a worker, so assigning the same filter again does
                // nothing.
                if (myImageFilter != value)
                {
                    myImageFilter = value;
                    // Waits up to 500 ms for a running worker. The DataUpdate worker started next
                    // queues on workerLock behind it.
                    if (SelectionThread != null &&
                        SelectionThread.ThreadState != ThreadState.Stopped &&
                        SelectionThread.ThreadState != ThreadState.Unstarted)
                    {
                        try
                        {
                            SelectionThread.Join(500);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }

                    }
                    try
                    {
                        ThreadStart ts = new ThreadStart(delegate()
                            {
                                lock (workerLock)
                                {
                                    DataUpdateFunc();
                                }
                            });
                        SelectionThread = new Thread(ts);
                        SelectionThread.Name = "DataUpdate";
                        SelectionThread.Start();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }

        public DateTime MinCreationDate
        {
            get
            {
                // Sorts every image by CreationDate ascending and returns the first non-DBNull
                // value. For example, with dates {DBNull, 2010-03-01, 2012-05-04} it returns
                // 2010-03-01. With no rows, or only DBNull dates, it returns 1900-01-01.
                DataView imgList = myData.GetImages(null);
                imgList.Sort = "CreationDate ASC";
                int i = 0;
                while (i < imgList.Count && imgList[i]["CreationDate"] == System.DBNull.Value)
                    i++;
                if (i < imgList.Count)
                {
                    return (DateTime)imgList[i]["CreationDate"];
                }
                return MinDate;
            }
        }

        public DateTime MaxCreationDate
        {
            get
            {
                // Same scan with a descending sort. It returns the latest non-DBNull CreationDate,
                // or 2100-01-01 when there is none.
                DataView imgList = myData.GetImages(null);
                imgList.Sort = "CreationDate DESC";
                int i = 0;
                while (i < imgList.Count && imgList[i]["CreationDate"] == System.DBNull.Value)
                    i++;
                if (i < imgList.Count)
                {
                    return (DateTime)imgList[i]["CreationDate"];
                }
                return MaxDate;
            }
        }



        /// <summary>
        /// Processing, Ready, DataLoaded and DataUpdated are raised on the worker thread, so
        /// handlers that touch controls must marshal to the UI thread. Error is also raised by
        /// GetImage on the caller's thread.
        /// </summary>
        public event VxInfoEventHandler Processing;
        public event VxInfoEventHandler Ready;
        public event VxErrorEventHandler Error;
        public event VxInfoEventHandler DataLoaded;
        public event VxInfoEventHandler DataUpdated;
        public event VxImageEventHandler ImageLoaded;
        public event VxImageEventHandler PatientLoaded;
        public event VxImageEventHandler TypeLoaded;


        /// <summary>
        /// Looks ID up in the "VixWinLogBook.Strings" resources of this assembly for the current UI
        /// culture. It returns Default when the key is missing or when any exception occurs. A new
        /// ResourceManager is created on every call.
        /// </summary>
        public string LoadRes(string ID, string Default)
        {
            try
            {
                ResourceManager resManager = new ResourceManager(typeof(BusinessLogic).Namespace + ".Strings", typeof(BusinessLogic).Assembly);
                string loadCap = resManager.GetString(ID);
                if (loadCap == null)
                    return Default;
                return loadCap;
            }
            catch
            {
                return Default;
            }
        }

        /// <summary>
        /// Turns a view row into a VxImage. On an exception it raises Error with the message and
        /// returns null instead of throwing.
        /// </summary>
        public VxImage GetImage(DataRowView drv)
        {
            try
            {
                return myData.GetVxImage(drv.Row);
            }
            catch (Exception ex)
            {
                if (Error != null)
                {
                    Error(new VxErrorEventArgs(ex.Message));
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the "ID" values of the matching patient rows, or null rather than an empty list
        /// when nothing matches.
        /// </summary>
        public ArrayList FindPatients(string Lastname, string Firstname)
        {
            DataRow[] drs = myData.FindPatients(Lastname, Firstname);
            if (drs == null || drs.Length == 0)
                return null;
            ArrayList IDs = new ArrayList();
            foreach (DataRow dr in drs)
                IDs.Add(dr["ID"]);
            return IDs;
        }


        #region private

        /// <summary>
        /// Loads the images
        /// </summary>
        private void DataLoadFunc(EventHandler<VxStatusEventArgs> statusUpdate)
        {
            // A null value means success. The catch blocks set it, and the finally block uses it
            // to choose between Ready and Error.
            string error = null;

            // The previous data set is always disposed and cleared, so every load builds a new
            // VxImageDataSet and calls Create again.
            if (myData != null)
            {
                myData.Dispose();
                myData = null;
            }
            try
            {
                // Clearing the flag makes the block further down attach the forwarding handlers to
                // the new data set.
                if (IsDataEventsLinked)
                {
                    if (myData != null)
                    {
                        myData.ImageLoaded -= new VxImageEventHandler(myData_ImageLoaded);
                        myData.PatientLoaded -= new VxImageEventHandler(myData_PatientLoaded);
                        myData.TypeLoaded -= new VxImageEventHandler(myData_TypeLoaded);
                    }

                    IsDataEventsLinked = false;
                }

                if (Processing != null)
                {
                    Processing();
                }
            }
            catch (DllNotFoundException notFoundEx)
            {
                error = LoadRes("Warning.Vic32DllNotFound", "Can't read VixWin image headers\n(vic32.dll is missing)");
                if (myData != null)
                {
                    myData.Dispose();
                    myData = null;
                }
                throw notFoundEx;
            }
            catch (Exception e)
            {
                error = e.Message;
                if (myData != null)
                {
                    myData.Dispose();
                    myData = null;
                }
                throw e;
            }

            try
            {
                if (myData == null)
                {
                    // statusUpdate is subscribed before Create runs, so it receives the status
                    // events raised during the load.
                    myData = new VxImageDataSet(ImagesPath);
                    myData.VxStatusEventHandler += statusUpdate;

                    myData.Create(ImagesPath);
                }
                // A null filter selects all images.
                myImages = myData.GetImages(null);

                if (!IsDataEventsLinked)
                {
                    myData.ImageLoaded += new VxImageEventHandler(myData_ImageLoaded);
                    myData.PatientLoaded += new VxImageEventHandler(myData_PatientLoaded);
                    myData.TypeLoaded += new VxImageEventHandler(myData_TypeLoaded);

                    IsDataEventsLinked = true;
                }

                if (DataLoaded != null)
                {
                    DataLoaded();
                }
            }
            catch (DllNotFoundException)
            {
                error = LoadRes("Warning.Vic32DllNotFound", "Can't read VixWin image headers\n(vic32.dll is missing)");
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // Clears the reference so that a later Init or ImageFilter call does not wait for
                // this finished worker.
                SelectionThread = null;
                if (error == null)
                {
                    if (Ready != null)
                    {
                        Ready();
                    }
                }
                else
                {
                    // A missing vic32.dll is reported with the localized text; any other failure
                    // is reported with its exception message.
                    if (Error != null)
                    {
                        Error(new VxErrorEventArgs(error));
                    }
                }
            }
        }

        /// <summary>
        /// Updates the patients and images view
        /// </summary>
        private void DataUpdateFunc()
        {
            // Here an empty string, not null, means success. If myData has not been loaded, the
            // resulting exception is caught and reported through Error.
            string error = "";
            try
            {
                if (Processing != null)
                    Processing();

                // Replaces myImages with the filtered view. Earlier holders of the Images view
                // keep the old object.
                myImages = myData.GetImages(myImageFilter);

                if (DataUpdated != null)
                {
                    DataUpdated();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                SelectionThread = null;
                if (error.Length == 0)
                {
                    if (Ready != null)
                    {
                        Ready();
                    }
                }
                else
                {
                    if (Error != null)
                    {
                        Error(new VxErrorEventArgs(error));
                    }
                }
            }
        }

        /// <summary>
        /// These forwarders re-raise the data set's events from the singleton. UI code therefore
        /// subscribes only once, even though DataLoadFunc replaces the data set.
        /// </summary>
        void myData_ImageLoaded(VxEventArgs e)
        {
            if (ImageLoaded != null)
            {
                ImageLoaded(e);
            }
        }

        void myData_PatientLoaded(VxEventArgs e)
        {
            if (PatientLoaded != null)
            {
                PatientLoaded(e);
            }
        }

        void myData_TypeLoaded(VxEventArgs e)
        {
            if (TypeLoaded != null)
            {
                TypeLoaded(e);
            }
        }
        #endregion
    }
}
