/*
 * Carries a cacheable list of app messages with total and unread counts; each message has an id,
 * title, description, URL and a ready flag.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class AppMessagesResponse : CacheableResponseBase
    {
        public Int32 TotalMesssageCount { get; set; }
        public Int32 UnreadMessagesCount { get; set; }
        public List<Message> Messages { get; set; }
    }

    public class Message
    {
        public Int32 Id { get; set; }
        public String Title { get; set; }
        public String Description { get; set; }
        public String URL { get; set; }
        public Boolean IsReady { get; set; }
    }
}
