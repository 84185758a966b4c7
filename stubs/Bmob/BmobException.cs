// Stand-in for the Bmob SDK's cn.bmob.exception.BmobException: the error a failed cloud call reports.
using System;

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message)
        {
        }
    }
}
