/*
 * Keeps a per-printer FIFO of template ids on disk. The queue file holds a serialized Queue<Guid>,
 * and each template is serialized into its own file, named by its Guid, in the queue file's
 * directory. Every operation takes the same lock, deserializes the whole queue, changes it and
 * writes it back from position zero. Peek and Dequeue resolve the head id to its template file,
 * and Dequeue also deletes that file. Failures are logged and rethrown as
 * TemplateQueueManagerException.
 */
namespace QuaneRen.PrintService {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.IO;

    using QuaneRen.Globals;

    public sealed class TemplateQueueManager {
        private string queueFileName;
        private string queueDirectory;
        private object syncObject;
        private IFormatter formatter;
        
        public TemplateQueueManager(string fileName, IFormatter formatter) {
            queueFileName = fileName;
            FileInfo fileInfo = new FileInfo(fileName);
            // Template files live beside the queue file, so all printers' templates share one
            // directory and are told apart by their Guid names.
            queueDirectory = fileInfo.DirectoryName;
            // The lock guards only this instance; it orders one printer's scan thread and enqueue
            // threads, not separate instances that use the same file.
            syncObject = new object();
            this.formatter = formatter;
        }

        #region methods
        public void EnqueueTemplate(TemplateInfo template) {
            lock(syncObject) {
                Queue<Guid> templateQueue;

                try {
                    FileStream fileStream = null;
                    
                    try {
                        // An existing zero-length file starts an empty queue instead of being
                        // deserialized.
                        if(File.Exists(queueFileName)) {
                            fileStream = new FileStream(queueFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            if(fileStream.Length == 0) {
                                templateQueue = new Queue<Guid>();
                            }
                            else {
                                templateQueue =(Queue<Guid>)formatter.Deserialize(fileStream);
                            }
                        }
                        else {
                            fileStream = File.Create(queueFileName);
                            templateQueue = new Queue<Guid>();
                        }

                        // save queue info
                        templateQueue.Enqueue(template.TemplateId);

                        // Rewinds after the read, so the updated queue is written over the old one
                        // from the start.
                        fileStream.Position = 0;
                        formatter.Serialize(fileStream, templateQueue);
                    }
                    finally {
                        if(fileStream != null) {
                            fileStream.Close();
                            fileStream.Dispose();
                        }
                    }

                    // save template
                    fileStream = new FileStream(queueDirectory + Path.DirectorySeparatorChar + template.TemplateId,
                        FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    try {
                        fileStream.Position = 0;
                        // The whole TemplateInfo, with its CreationTime and flags, goes into a
                        // file named by its Guid; enqueuing the same id again overwrites that
                        // file.
                        formatter.Serialize(fileStream, template);
                    }
                    finally {
                        fileStream.Dispose();
                    }

                    // Raised synchronously while the lock is still held.
                    OnQueueChanged(new EventArgs());
                }
                catch(Exception ex) {
                    Log.Write(ex, this);

                    string message = 
                        String.Format(CultureStrings.DocumentWasNotEnqueued, template.TemplateId.ToString(), ex.Message);

                    // The original exception is kept as the inner exception here, unlike in Peek
                    // and Dequeue.
                    throw new TemplateQueueManagerException(message, ex);
                }
            }
        }

        /// <summary>
        /// Returns the head template without removing anything; it returns null when the queue file
        /// is absent or empty, holds no ids, or the head's template file is missing.
        /// </summary>
        public TemplateInfo PeekTemplate() {
            lock(syncObject) {
                Queue<Guid> templateQueue;

                try {
                    templateQueue = null;
                    if (File.Exists(queueFileName)) {
                        using (FileStream fileStream = new FileStream(queueFileName, FileMode.Open, FileAccess.Read)) {
                            if (fileStream.Length == 0) {
                                return null;
                            }
                            templateQueue = (Queue<Guid>)formatter.Deserialize(fileStream);
                        }
                        if (templateQueue.Count == 0) {
                            return null;
                        }
                        return GetTemplateInfo(templateQueue.Peek().ToString(), false);
                    }
                    return null;
                }
                catch(Exception ex) {
                    Log.Write(ex, this);

                    string message = String.Format(CultureStrings.DocumentWasNotDequeued, ex.Message);
                    // Peek errors reuse the not-dequeued message and drop the inner exception; in
                    // the worker, this exception ends the scan loop.
                    throw new TemplateQueueManagerException(message);
                }
            }
        }

        public TemplateInfo DequeueTemplate() {
            lock(syncObject) {
                Queue<Guid> templateQueue;

                try {
                    templateQueue = null;
                    if(File.Exists(queueFileName)) {
                        using (FileStream fileStream = new FileStream(queueFileName, FileMode.Open, FileAccess.Read)) {
                            if(fileStream.Length == 0) {
                                return null;
                            }
                            templateQueue = (Queue<Guid>)formatter.Deserialize(fileStream);
                        }
                        if(templateQueue.Count == 0) {
                            return null;
                        }
                        // Passing true deletes the head's template file once it has been read; the
                        // shortened queue is then written back over the old one.
                        TemplateInfo template = GetTemplateInfo(templateQueue.Dequeue().ToString(), true);
                        using (FileStream fileStream = new FileStream(queueFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite)) {
                            fileStream.Position = 0;
                            formatter.Serialize(fileStream, templateQueue);
                        }
                        return template;
                    }
                    return null;
                }
                catch(Exception ex) {
                    Log.Write(ex, this);

                    string message = String.Format(CultureStrings.DocumentWasNotDequeued, ex.Message);
                    throw new TemplateQueueManagerException(message);
                }
            }
        }
        #endregion

        #region inner methods
        /// <summary>
        /// Reads the template from its Guid-named file; returns null when that file does not exist
        /// or holds something other than a TemplateInfo.
        /// </summary>
        private TemplateInfo GetTemplateInfo(string fileName, bool removeSource) {
            TemplateInfo template = null;
            string templateFileName = queueDirectory + Path.DirectorySeparatorChar + fileName;
            if(File.Exists(templateFileName)) {
                using(FileStream fileStream = new FileStream(templateFileName,
                    FileMode.Open, FileAccess.Read)) {
                    fileStream.Position = 0;
                    template = formatter.Deserialize(fileStream) as TemplateInfo;
                }
                if(removeSource) {
                    File.Delete(templateFileName);
                }
            }
            return template;
        }
        #endregion

        #region events
        public event EventHandler<EventArgs> QueueChanged;

        private void OnQueueChanged(EventArgs args) {
            if(QueueChanged != null) {
                QueueChanged(this, args);
            }
        }
        #endregion
    }
}
