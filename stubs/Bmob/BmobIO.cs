// Stand-in for the Bmob SDK's cn.bmob.io: table rows (BmobTable, BmobInt, BmobInput/BmobOutput), queries and reply data.
using System.Collections.Generic;
using cn.bmob.exception;

namespace cn.bmob.io
{
    public delegate void BmobCallback<R>(R resp, BmobException exception);

    public class BmobInt
    {
        private readonly int value;

        public BmobInt(int value)
        {
            this.value = value;
        }

        public int Get()
        {
            return value;
        }

        public static implicit operator BmobInt(int value)
        {
            return new BmobInt(value);
        }
    }

    // Collects the columns a table class writes; BmobInt values are kept as plain ints.
    public class BmobOutput
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public void Put(string key, object value)
        {
            fields[key] = value is BmobInt i ? i.Get() : value;
        }
    }

    // The stored columns of one row, as a table class reads them back.
    public class BmobInput
    {
        private readonly Dictionary<string, object> fields;

        internal BmobInput(Dictionary<string, object> fields)
        {
            this.fields = fields;
        }

        public string getString(string key)
        {
            return fields.TryGetValue(key, out object v) ? v as string : null;
        }

        public BmobInt getInt(string key)
        {
            return fields.TryGetValue(key, out object v) && v is int i ? new BmobInt(i) : null;
        }
    }

    public class BmobTable
    {
        public string objectId;

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
        }

        // The system columns (objectId, createdAt, updatedAt) are kept by the store, not written.
        public virtual void write(BmobOutput output, bool all)
        {
        }
    }

    public class BmobQuery
    {
        internal string orderDescending;
        internal int limit = -1;
        internal string[] columns;

        public BmobQuery OrderByDescending(string field)
        {
            orderDescending = field;
            return this;
        }

        public BmobQuery Limit(int count)
        {
            limit = count;
            return this;
        }

        public BmobQuery Select(params string[] columns)
        {
            this.columns = columns;
            return this;
        }
    }

    public class QueryCallbackData<T>
    {
        public List<T> results = new List<T>();
    }

    public class CreateCallbackData
    {
        public string objectId;
        public string createdAt;
    }

    public class UpdateCallbackData
    {
        public string updatedAt;
    }
}
