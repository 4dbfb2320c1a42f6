public delegate void VoidEvent();
