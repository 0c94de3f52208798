namespace JHSoft.IDAL { }
